/*
 * Closes itself five seconds after it starts; it has no other content.
 */
using UnityEngine;
using System.Collections;

public class EmptyForLoadingWnd : BaseWindow {
    IEnumerator Start() {
        yield return new WaitForSeconds(5);
        Window<EmptyForLoadingWnd>.Close();
    }
}
