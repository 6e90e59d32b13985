/*
 * At Start, copies the sorting layer name and order set in the Inspector onto the TrailRenderer
 * that Awake cached.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
	[RequireComponent(typeof(TrailRenderer))]
	public class TrailSortingLayer : MonoBehaviour
	{
		public string sortingLayer;
		public int orderInLayer;

		TrailRenderer trail;

		void Awake()
		{
			trail = GetComponent<TrailRenderer>();
		}

		void Start()
		{
			trail.sortingLayerName = sortingLayer;
			trail.sortingOrder = orderInLayer;
		}
	}
}
