/*
 * Final tutorial step. It shows a localized message with a Yes button, and while the menu is idle
 * it points the hand at the units panel. Process returns the finished flag, which only the Yes
 * button's callback sets. That callback also hides the tutorial UI and sets DoTutorial to false.
 * Outside the idle menu, PassPreConditions hides the hand and blocks Process.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tut012_ShowUnitsLabel : Tutorial
{
	public Transform UnitsPanel;
	
	/// <summary>
	/// Set only by OnYesButton; until then, Process keeps returning false.
	/// </summary>
	bool finished;

	public override void OnExit()
	{
		Completed = true;
		TutorialManager.Shared.HideHand();
		TutorialManager.Shared.HideYesButton();
	}

	public override void OnEnter()
	{
		SetTexts(ref texts, ptbr, eng);
		// This text bypasses ShowProfessor, so currentTextIndex stays -1 and the first idle frame
		// replaces it with texts[0].
		TutorialManager.Shared.ShowProfessor(LanguageSystem.GetText("STRING_TUT001_01"));
		TutorialManager.Shared.ShowYesButton(OnYesButton);
	}

	public override bool Process()
	{
		return finished;
	}

	public override bool PassPreConditions()
	{
		if (MenuPanel.Shared.CurrentState is MenuStateIdle)
		{
			ShowProfessor(0);
			TutorialManager.Shared.ShowHand(UnitsPanel, 90, false);
			// The hand is re-shown on every idle frame; ShowProfessor skips the repeat because the
			// index stays 0.
			return true;
		}
		// Outside the idle menu the hand is hidden, but the professor text is left as it was.
		TutorialManager.Shared.HideHand();
		return false;
	}

	void OnYesButton()
	{
		finished = true;
		TutorialManager.Shared.HideHand();
		TutorialManager.Shared.HideYesButton();
		TutorialManager.Shared.HideProfessor();
		// Turns off TutorialManager's DoTutorial flag here, on the Yes press, rather than in
		// OnExit.
		TutorialManager.Shared.DoTutorial = false;
	}

	private string[] texts;
	private int currentTextIndex = -1;
	public void ShowProfessor(int index)
	{
		if (currentTextIndex == index)
		{
			return;
		}
		currentTextIndex = index;

		TutorialManager.Shared.ShowProfessor(texts[index]);
	}

	/// <summary>
	/// Holds only index 0, the one index this step uses.
	/// </summary>
	private string[] ptbr = new string[]
	{
		"Antes de terminarmos, repare neste indicador de POPULAÇÃO!\n\nO primeiro número mostra quantos moradores você têm atualmente! Já o segundo número, indica quantos moradores são necessários para atingir o próximo nível da sua ilha!\n\nAgora coloque em prática o que você aprendeu até aqui! Lembre-se que seus moradores e sua PADARIA ainda precisam de ÁGUA!\n\nMãos a obra!",
	};

	private string[] eng = new string[]
	{
		"Before we finish, check this POPULATION indicator!\n\nThe first number shows how many residents you currently have!The second number indicates how many residents are needed to achieve thenext level of the island!\n\nNow put into practice what you have learned so far! And remember: the residents and the BAKERY still need WATER!\n\nGet to work!",
	};
}
