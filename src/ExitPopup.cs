/*
 * Quit confirmation popup: the back action and No both play a sound and destroy the popup, while
 * Yes quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPopup : UI_Backable
{
	private void Awake()
	{
        MelvovexAudio.WEvent("popup");
        Register(this);
	}
	
    public override bool DoBack()
    {
        No();
        return true;
    }
    //Don't do...
    public void No()
    {
        MelvovexAudio.WEvent("button");
        Destroy(this.gameObject);
    }

	//Yes (close the app)
	public void Yes()
	{
		Application.Quit();
	}
}
