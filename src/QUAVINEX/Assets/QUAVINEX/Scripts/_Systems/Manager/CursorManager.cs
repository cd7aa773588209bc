/*
 * Keeps a default and a current CursorDefinition and a software-cursor flag, and hides the system
 * cursor when the singleton starts.
 */
using UnityEngine;

public class CursorManager : MonoSingleton<CursorManager>
{
	[SerializeField]
	private CursorDefinition _defaultCursor = null;
	
	private CursorDefinition _currentCursor = null;
	
	private bool _softwareCursorEnabled = false;

	public CursorDefinition DefaultCursor
	{
		get
		{
			return _defaultCursor;
		}
		set
		{
			_defaultCursor = value;
		}
	}

	public CursorDefinition CurrentCursor
	{
		get
		{
			return _currentCursor;
		}
		private set
		{
			_currentCursor = value;
		}
	}

	public bool SoftwareCursorEnabled
	{
		get
		{
			return _softwareCursorEnabled;
		}
		set
		{
			bool value_ = value;

			// Only a real change of the flag does anything. In play mode it then reapplies
			// CurrentCursor through Cursor_Show.
			if (_softwareCursorEnabled != value_)
			{
				_softwareCursorEnabled = value_;

				if (Application.isPlaying)
				{
					Cursor_Show(CurrentCursor);
				}
			}
		}
	}

	public override void Start()
	{
		base.Start();

		// The operating system pointer is hidden from start-up onward.
		Cursor.visible = false;
	}

	public override void Update ()
	{
	}

	public void Cursor_ShowDefault()
	{
		Cursor_Show(DefaultCursor);
	}

	/// <summary>
	/// Show new cursor. To show default cursor, use Cursor_ShowDefault
	/// </summary>
	public void Cursor_Show(CursorDefinition cursorDefinition)
	{
		// A null definition is ignored, so passing a missing DefaultCursor to Cursor_ShowDefault
		// does nothing.
		if (cursorDefinition == null)
			return;
	
		
	}
}	
