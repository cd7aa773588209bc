/*
 * Asks the platform for the device advertising identifier at start. Only when tracking is enabled,
 * it posts the identifier in a coroutine as the form field adID to a fixed endpoint; the response
 * is awaited but never read.
 */
using UnityEngine;
using System.Collections;

public class AdvID : MonoBehaviour
{
  private const string postFileURL = "http://support.example/advertisementid.php";
  

  public void Start() {
    Application.RequestAdvertisingIdentifierAsync(
      ( string advertisingId, bool trackingEnabled, string error ) => {
        if ( trackingEnabled ) {
          StartCoroutine( SendAdvID( advertisingId ) );
        }
      }
    );

  }

  IEnumerator SendAdvID( string advID ) {
    WWWForm form = new WWWForm();
    form.AddField( "adID", advID );

    WWW w = new WWW( postFileURL, form );
    yield return w;
  }
}
