/*
 * A TWSystem subclass with only an empty constructor, so all its operations keep the base defaults
 * that return false.
 */
using UnityEngine;

public class W8TW : TWSystem
{
    public W8TW ()
    {

    }
}
