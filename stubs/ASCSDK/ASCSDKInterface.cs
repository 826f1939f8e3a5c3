// Stand-in for the ASCSDK ad and platform SDK: no video or interstitial is ever ready, and it has no exit dialog of its own.
// It answers with the project's CallBackStatus (Constants.cs).
public class ASCSDKInterface
{
	public delegate void VideoHandler(CallBackStatus status);

	static ASCSDKInterface s_instance;

	public static ASCSDKInterface Instance
	{
		get
		{
			if (s_instance == null) s_instance = new ASCSDKInterface();
			return s_instance;
		}
	}

	public VideoHandler OnVideoCallBack;

	public void Init() { }

	public bool GetVideoFlag() { return false; }

	// No video is loaded, so the answer is a failure.
	public void ShowVideo()
	{
		if (OnVideoCallBack != null) OnVideoCallBack(CallBackStatus.FAILURE);
	}

	public bool GetIntersFlag() { return false; }

	public void ShowInters() { }

	public bool IsSupportExit() { return false; }

	public bool SDKExit() { return false; }
}
