/*
 * Defines three permission states; NotDetermined is the default zero value.
 */
using UnityEngine;


public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized
}
