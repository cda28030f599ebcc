/*
 * Maps a world position to extra points by testing it against the triggers under
 * LevelModel/ExtraPointsTriggers. Awake collects every child that has a collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtraPointCheck : MonoBehaviour {
    List<ExtraPoints> colliders = new List<ExtraPoints>();

    private void Awake() {
        Transform extraPoints = GameObject.Find("LevelModel/ExtraPointsTriggers").transform;

        foreach (Transform child in extraPoints) {
            if (child.collider != null) {
                colliders.Add(child.GetComponent<ExtraPoints>());
            }
        }
    }

    public int CheckExtraPoint(Vector3 position) {
        foreach (ExtraPoints col in colliders) {
            // Bounds is the axis-aligned world box, so a rotated trigger counts points inside its
            // enclosing box.
            Bounds colBounds = col.collider.bounds;

            if (colBounds.Contains(position)) {
                // With overlapping triggers, the first in child order wins; a position outside all
                // of them gives 0.
                return col.points;
            }
        }

        return 0;
    }
}
