/*
 * Applies the saved music and SFX settings to its audio sources at Start, plays the click sound
 * only when SFX is on, and moves the camera between islands by name.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public AudioSource MusicSource;
    public AudioSource SFXSource;
    public AudioSource ClickSource;

    public Transform MainIslandPosition;
    public Transform AboutIslandPosition;
    public Transform LoadIslandPosition;

    public CameraFocus CameraFocus;

    private MainData mainData;

    private void Start()
    {
        mainData = SaveLoad.Shared.GetMainData();
        // With no saved data the sources keep their scene state and clicks stay silent.
        if (mainData != null)
        {
            if (mainData.GetMusic())
                MusicSource.Play();
            else
                MusicSource.Stop();

            if (mainData.GetSFX())
                SFXSource.Play();
            else
                SFXSource.Stop();
        }
    }

    public void PlayClick()
    {
        if (mainData != null && mainData.GetSFX())
            ClickSource.Play();
    }

    public void GoTo(string island)
    {
        // Main and Play share an island, and any name other than these and About goes to the load
        // island.
        if (island == "Main" || island == "Play")
            CameraFocus.FocusOnTarget(MainIslandPosition, null);
        else if (island == "About")
            CameraFocus.FocusOnTarget(AboutIslandPosition, null);
        else
            CameraFocus.FocusOnTarget(LoadIslandPosition, null);
    }
}
