// Stand-ins for the store and dialog plug-ins: native message boxes (printed; the host answers with
// a button's label), the rate prompt, the analytics tracker (printed), the billing store (it answers
// unpaid: only a test's own call may set it to paid), the StoreKit listener type, and the Reign
// namespaces.
using System;
using UnityEngine;

public class NativeDialogs
{
	public static readonly NativeDialogs Instance = new NativeDialogs();
	public string openTitle;
	string[] buttons;
	Action<string> callback;

	public void ShowMessageBox(string title, string message, string[] buttons, bool cancellable, Action<string> callback)
	{
		Debug.Log("Dialog: " + title + " | " + message + " | [" + string.Join("] [", buttons) + "]");
		openTitle = title;
		this.buttons = buttons;
		this.callback = callback;
	}

	/// <summary>The player taps a button of the open dialog; false when no dialog has that button.</summary>
	public bool Answer(string button)
	{
		if (callback == null || Array.IndexOf(buttons, button) < 0) return false;
		var c = callback;
		Close();
		c(button);
		return true;
	}

	/// <summary>Stand-in helper: the open dialog goes away unanswered.</summary>
	public void Close() { callback = null; openTitle = null; }
}

public class UniRate
{
	public static readonly UniRate Instance = new UniRate();
	public void RateIfNetworkAvailable() { Debug.Log("UniRate: rate prompt"); }
}

public class SA_Singleton<T> where T : new()
{
	public static readonly T instance = new T();
}

public class AndroidGoogleAnalytics
{
	public void SendView(string view) { Debug.Log("Analytics view: " + view); }
	public void SendEvent(string category, string action, string label) { Debug.Log("Analytics event: " + category + " / " + action + " / " + label); }
	public void SendTiming(string name, long time) { Debug.Log("Analytics timing: " + name + " " + time); }
}

public class Product
{
	public string ID;
	public decimal Price;
	public string Currency;
}

/// <summary>The store: every purchase ends unpaid (cancelled) unless a test has set it paid.</summary>
public static class Billing
{
	static bool paid;
	public static void SetPaidForTest(bool value) { paid = value; }
	public static void Purchase(string sku, Action<bool> result)
	{
		Debug.Log("Billing: purchase " + sku + (paid ? " paid" : " cancelled"));
		result(paid);
	}
}

public class StoreKitEventListener : MonoBehaviour { }

namespace Reign { internal static class Namespace { } }
namespace Reign.Core { internal static class Namespace { } }
