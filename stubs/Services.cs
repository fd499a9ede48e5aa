// Stand-ins for the outside services, which cannot be had here:
// - GoogleMobileAds: serves blank ads. A banner loads on the next frame after LoadAd, then shows
//   unless the game hid it first; an interstitial is ready from the frame after LoadAd and Show
//   uses it up. Both print.
// - GooglePlayGames: takes the game's set-up calls (DebugLogEnabled is a plain field) and keeps no
//   configuration; there is no sign-in service (Social.localUser refuses, see Runtime.cs).
// - MiniJSON: hands on to System.Text.Json.
// - GUIAnimator: the scripts import the namespace and use nothing from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public bool visible { get; private set; }
		bool mHidden;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { }

		public void LoadAd(AdRequest request)
		{
			Engine.Print("banner requested");
			Engine.Later(() => {
				Engine.Print("banner loaded");
				if (!mHidden) Show();
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			visible = true;
			Engine.Print("banner shown");
		}

		public void Hide()
		{
			visible = false;
			mHidden = true;
			Engine.Print("banner hidden");
		}
	}

	public class InterstitialAd
	{
		bool mLoaded;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			Engine.Print("interstitial requested");
			Engine.Later(() => mLoaded = true);
		}

		public bool IsLoaded() => mLoaded;

		public void Show()
		{
			if (!mLoaded) return;
			mLoaded = false;
			Engine.Print("interstitial shown");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void InitializeInstance(PlayGamesClientConfiguration config) { }

		public static PlayGamesPlatform Activate() => new PlayGamesPlatform();
	}
}

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement);
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

namespace GUIAnimator
{
	public static class StandIn { }
}
