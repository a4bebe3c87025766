/*
 * Declares an empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;


internal class Test_ErrorWWW : MonoBehaviour
{
}
