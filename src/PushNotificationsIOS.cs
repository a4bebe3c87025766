using UnityEngine;
#if UNITY_IPHONE
using NotificationServices = UnityEngine.iOS.NotificationServices;
#endif

public class PushNotificationsIOS : MonoBehaviour
{
}
