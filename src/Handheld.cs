/*
 * Supplies a Vibrate method with an empty body, so calling it has no effect.
 */
using UnityEngine;

public class Handheld {
    internal static void Vibrate() {
    }
}
