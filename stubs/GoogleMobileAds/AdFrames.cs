// Stand-in helper for the Google Mobile Ads SDK's asynchronous callbacks: runs them on the next engine frame.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	internal static class AdFrames
	{
		internal static void Next(Action action)
		{
			Action once = null;
			once = () => { Engine.OnFrame -= once; action(); };
			Engine.OnFrame += once;
		}
	}
}
