using UnityEngine;
using Oculus.Platform;

///
/// Performs an entitlement check to confirm that the user has bought this
/// application.  If it fails, quit.
///
/// Attach this to the OVRManager GameObject.
/// 
public class OculusEntitlementCheckAndroid : MonoBehaviour
{
    void Awake()
    {
        try
        {
            Debug.Log("Oculus entitlement check initialized");
            Core.AsyncInitialize(null);
            Entitlements.IsUserEntitledToApplication().OnComplete(EntitlementCallback);
        }
        catch (UnityException)
        {
            // If the platform fails to initialise, the app quits.
            Application.Quit();
        }
    }

    void EntitlementCallback(Message msg)
    {
        // Any error message, including an unentitled user, quits the app.
        if (msg.IsError)
        {
            Debug.LogError("Oculus entitlement check failed, quitting.");
            Application.Quit();
        }
        else
        {
        	Debug.Log("Oculus entitlement check passed");
        }
    }
}
