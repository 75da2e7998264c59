/*
 * Declares a static event whose handlers receive notification data as a string-to-string
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationsPushController : MonoBehaviour {

	public delegate void NotificationReceived(Dictionary<string, string> data);
	public static event NotificationReceived OnNotificationReceived;
}
