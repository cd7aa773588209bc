/*
 * Sends a Unity Analytics custom event named finishChapter whose single parameter, ChapterIndex,
 * carries the given chapter index.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;


public class AnalyticsManager : MonoSingleton<AnalyticsManager>{

	private static readonly string finishChapterEvent = "finishChapter";

	public void sendFinishChapter(int indexOfChapter)
	{
		 Analytics.CustomEvent(finishChapterEvent,new Dictionary<string, object>
			{
				{"ChapterIndex",indexOfChapter}			
			}
		);
	}
}
