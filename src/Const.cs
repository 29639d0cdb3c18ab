/*
 * Holds one shared static integer, GunForForce, set to 500 at start.
 */
using UnityEngine;
public class Const
{
    public Const() { }

    public static int GunForForce = 500;
}
