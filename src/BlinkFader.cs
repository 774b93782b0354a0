/*
 * Pulses a canvas group's alpha between MinAlpha and MaxAlpha every frame, with Speed scaling
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkFader : MonoBehaviour 
{
    public CanvasGroup Group;

    public float MaxAlpha;
    public float MinAlpha;
    public float Speed;

    void Update()
    {
		Group.alpha = PingPong( Time.time * Speed, MinAlpha, MaxAlpha );
	}

	private float PingPong( float aValue, float aMin, float aMax )
	{
		// Bounces within 0 to max minus min, then shifts the result up by min.
		return Mathf.PingPong( aValue, aMax - aMin) + aMin;
	}
}
