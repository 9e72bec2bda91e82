/*
 * An Ammunition subtype that adds no members, so all of its behaviour comes from Ammunition.
 */
using UnityEngine;

namespace ValvoVia
{
    public class Shell : Ammunition
    {

    }
}
