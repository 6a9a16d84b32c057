/*
 * Collects track sections as they register and sets each one up on Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melrevex
{
	public class TrackObjectsManager : MonoBehaviour
	{
		public List<TrackSection> TrackSections = new List<TrackSection>();

		public void AddTrackSections(TrackSection section)
		{
			TrackSections.Add(section);
		}

		public void Initialize()
		{
			// Runs in the order sections were added; sections added later are set up only if
			// Initialize runs again.
			for (int i = 0; i < TrackSections.Count; i++)
			{
				TrackSections[i].SetObject();
			}
		}
	}
}
