/*
 * Empty MonoBehaviour in the ValvoVia namespace; it defines no behaviour.
 */
using UnityEngine;
namespace ValvoVia
{
    public class AnimationController : MonoBehaviour
    {

    }
}
