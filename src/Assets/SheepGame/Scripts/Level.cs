/*
 * Describes the playable area as a width-by-height rectangle centred on the object's position,
 * drawn as a yellow wire box in the editor. The static helpers find the object named "Level" and
 * either read its rectangle as Bounds or overwrite its centre and size from given Bounds. The box
 * depth is zero.
 */
using UnityEngine;

public class Level : MonoBehaviour {
    public float width = 60f;
    public float height = 60f;

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, new Vector3(width, height, 0f));
    }

    public Bounds GetBounds() {
        return new Bounds(transform.position, new Vector3(width, height, 0f));
    }

    static Level GetInstance() {
        var levelGameObject = GameObject.Find("Level");
        return levelGameObject.GetComponent<Level>();
    }

    public static Bounds FindAndGetBounds() {
        Level levelConstraint = GetInstance();
        var bounds = new Bounds(levelConstraint.transform.position,
            new Vector3(levelConstraint.width, levelConstraint.height, 0f));

        return bounds;
    }

    public static void SetBounds(Bounds b) {
        Level levelConstraint = GetInstance();
        levelConstraint.transform.position = b.center;
        levelConstraint.width = b.size.x;
        levelConstraint.height = b.size.y;
    }
}
