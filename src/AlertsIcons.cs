/*
 * Tracks one shown icon out of Icons. ShowIcon hides the previously shown one before activating
 * the new index, HideIcon deactivates it, and IconIsActive compares an index with it.
 */
using UnityEngine;

public class AlertsIcons : MonoBehaviour {
    public GameObject[] Icons;

    GameObject currentIcon;
    
	public void ShowIcon(int index) {
        // Indexes past the end of the array are ignored.
        if(index >= Icons.Length)
            return;
        
        if(currentIcon != null)
            currentIcon.SetActive(false);
        
        currentIcon = Icons[index];
        currentIcon.SetActive(true);
	}

    public void HideIcon() {
        currentIcon.SetActive(false);
        currentIcon = null;
    }

    public bool IconIsActive(int index) {
        if(index >= Icons.Length)
            return false;

        if(currentIcon == Icons[index])
            return true;

        return false;
    }
}
