/*
 * Inherits CommonCB unchanged, so its show calls do nothing.
 */
using UnityEngine;

public class iOSCB : CommonCB
{
}
