using UnityEngine;

public class RestorePurchases : MonoBehaviour {
}
