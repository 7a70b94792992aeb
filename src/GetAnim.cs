/*
 * Empty MonoBehaviour whose only method, Start, does nothing at all.
 */
using DG.Tweening;
using UnityEngine;

public class GetAnim : MonoBehaviour
{
    private void Start()
    {
    }
}
