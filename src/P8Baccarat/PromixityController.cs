/*
 * Holds inspector references to the landscape and portrait top views, plus an orientation flag
 * that starts true.
 */
using UnityEngine;
using CybeTra.Game;

namespace P8Baccarat
{
    public class PromixityController : MonoBehaviour
    {
        [SerializeField] private Landscape_TopView landscapeTopView;
        [SerializeField] private Portrait_TopView portraitTopView;
        private bool landscape = true;
    }
}
