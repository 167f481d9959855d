/*
 * Asset that lists background names, grouped into a list per episode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Backgrounds : ScriptableObject {

	[Serializable]
	public class Episode
	{
		public List<string> backgrounds;
	}
	public List<Episode> episodes;
}
