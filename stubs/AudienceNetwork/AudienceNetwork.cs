// Stand-in for the Audience Network ad SDK: there is no ad network here. LoadAd reports a load at
// once; Show prints which ad is shown and where. The fail, impression and click delegates are never
// called.
using System;
using UnityEngine;

namespace AudienceNetwork {
	public enum AdSize { BANNER_HEIGHT_50 }

	public class Ad {
		protected readonly string placementId;
		protected Ad(string placementId) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		public void Dispose() { }
		protected static void Loaded(Action didLoad) { if (didLoad != null) didLoad(); }
	}

	public class AdView : Ad {
		public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
		public Action<string> AdViewDidFailWithError;
		public AdView(string placementId, AdSize size) : base(placementId) { }
		public static implicit operator bool(AdView adView) { return adView != null; }
		public void LoadAd() { Loaded(AdViewDidLoad); }
		public void Show(double y) { Console.WriteLine("[ad] banner " + placementId + " shown at y " + y); }
	}

	public class InterstitialAd : Ad {
		public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick;
		public Action<string> InterstitialAdDidFailWithError;
		public InterstitialAd(string placementId) : base(placementId) { }
		public void LoadAd() { Loaded(InterstitialAdDidLoad); }
		public void Show() { Console.WriteLine("[ad] interstitial " + placementId + " shown full screen"); }
	}
}
