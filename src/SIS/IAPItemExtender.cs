/*
 * Declares IAPItemExtender, an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using SIS;

namespace SIS
{
    public class IAPItemExtender : MonoBehaviour
    {

    }
}
