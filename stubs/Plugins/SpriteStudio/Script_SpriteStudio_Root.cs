// Stand-in of the SpriteStudio 5 player's Script_SpriteStudio_Root, a renderer stand-in: nothing is drawn.
// A play lasts a fixed 30 frames a time, then the end callback runs (a false answer destroys the object).
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);
	public delegate void FunctionCallBackUserData(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack);

	public enum PlayStyle
	{
		NO_CHANGE = -1
	}

	/// <summary>Frames one play lasts, whatever the animation.</summary>
	public const int FRAMES_PER_PLAY = 30;

	public FunctionCallBackPlayEnd FunctionPlayEnd;
	/// <summary>Kept for the caller; no animation data carries user data here, so it is never called.</summary>
	public FunctionCallBackUserData FunctionUserData;

	public int IndexAnimation;
	/// <summary>Plays before the end; 0 loops until an end is requested.</summary>
	public int TimesPlay = 1;
	public float RateSpeedInitial = 1f;
	public bool FlagAnimationStopInitial;
	public bool FlagHideForce;
	public bool FlagPingpong;
	/// <summary>The caller's handle of this effect.</summary>
	public int ListIndex;
	/// <summary>Set to end the animation at the next frame, playing or stopped.</summary>
	public bool StatusIsRequestPlayEnd;

	bool playing;
	int frame;
	int timesDone;

	/// <summary>Starts the animation from its first frame; -1, 0f and NO_CHANGE keep the current settings.</summary>
	public bool AnimationPlay(int No, int CountPlay, int FrameInitial, float RateSpeed, PlayStyle KindStylePlay)
	{
		if (No >= 0) IndexAnimation = No;
		if (CountPlay >= 0) TimesPlay = CountPlay;
		if (RateSpeed != 0f) RateSpeedInitial = RateSpeed;
		frame = FrameInitial >= 0 ? FrameInitial : 0;
		timesDone = 0;
		playing = true;
		return true;
	}

	public void AnimationStop()
	{
		playing = false;
	}

	void Update()
	{
		if (StatusIsRequestPlayEnd) { PlayEnd(); return; }
		if (!playing) return;
		if (++frame < FRAMES_PER_PLAY) return;
		frame = 0;
		if (TimesPlay > 0 && ++timesDone >= TimesPlay) PlayEnd();
	}

	void PlayEnd()
	{
		playing = false;
		StatusIsRequestPlayEnd = false;
		if (FunctionPlayEnd != null && !FunctionPlayEnd(this, null)) Destroy(gameObject);
	}
}
