// Stand-in for Google Mobile Ads' AdSize, AdPosition, Reward and AdFailedToLoadEventArgs (SDK not available).
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize SmartBanner = new AdSize(-1, -2);

		readonly int width;
		readonly int height;

		public AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return this == SmartBanner ? "SmartBanner" : width + "x" + height;
		}
	}

	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}
}
