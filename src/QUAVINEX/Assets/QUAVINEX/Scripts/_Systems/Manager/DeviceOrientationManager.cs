/*
 * Polls Screen.orientation every frame and raises landScapeOrientation when the screen turns to
 * LandscapeLeft or LandscapeRight from another orientation.
 */
using UnityEngine;

public class DeviceOrientationManager : MonoSingleton<DeviceOrientationManager>
{
	[HideInInspector]
	public ScreenOrientation currentOrientation;

	public delegate void VoidDelegate( ScreenOrientation orientation );
	public event VoidDelegate landScapeOrientation;

	public override void Init()
	{
		base.Init();

		// For any other start orientation, currentOrientation keeps its default value.
		if( Screen.orientation == ScreenOrientation.LandscapeLeft )
			currentOrientation = ScreenOrientation.LandscapeLeft;
		else if( Screen.orientation == ScreenOrientation.LandscapeRight )
			currentOrientation = ScreenOrientation.LandscapeRight;
	}

	public override void Update()
	{
		base.Update();

		// Non-landscape orientations neither update currentOrientation nor raise the event. Going
		// from LandscapeLeft to portrait and back to LandscapeLeft therefore raises nothing.
		if( currentOrientation != ScreenOrientation.LandscapeLeft && Screen.orientation == ScreenOrientation.LandscapeLeft )
		{
			currentOrientation = ScreenOrientation.LandscapeLeft;

			if( landScapeOrientation != null )
				landScapeOrientation( currentOrientation );
		}
		else if( currentOrientation != ScreenOrientation.LandscapeRight && Screen.orientation == ScreenOrientation.LandscapeRight )
		{
			currentOrientation = ScreenOrientation.LandscapeRight;

			if( landScapeOrientation != null )
				landScapeOrientation( currentOrientation );
		}
	}
}
