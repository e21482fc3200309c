using DG.Tweening;
using UnityEngine;

public class DestroyOnOutsideLevel : MonoBehaviour {
    // Set to true to keep the gameObject alive while below the level
    public bool KeepAliveOnBottom = false;

    Bounds _levelBounds;
    GameManager _GM;

    void Start() {
        _GM = GameManager.FindGameManagerObject();
        // The bounds are read once, so later changes made through Level.SetBounds are not seen.
        _levelBounds = Level.FindAndGetBounds();
    }

    void FixedUpdate() {
        // We need to consider bounds of sprite for gameObject having SpriteRenderer to avoid them going out of screen
        bool outsideScreen, isOnBottom;
        var sr = gameObject.GetComponent<SpriteRenderer>();

        if (sr) {
            // Sprites are removed only once they no longer overlap the level; other objects are
            // removed once their pivot leaves it. Both tests include z, and the level box has zero
            // depth.
            outsideScreen = !_levelBounds.Intersects(sr.bounds);
            isOnBottom = KeepAliveOnBottom && IsOnBottom(sr.bounds);
        }
        else {
            outsideScreen = !_levelBounds.Contains(transform.position);
            isOnBottom = KeepAliveOnBottom && IsOnBottom(transform.position);
        }

        // KeepAliveOnBottom spares objects below the bottom edge only; the manager flag suspends
        // removal entirely.
        if (outsideScreen && !isOnBottom && !_GM.IgnoreDestroyOnOutsideLevel) {
            _GM.DestroyGameObject(gameObject, byKilling: false);
        }
    }

    bool IsOnBottom(Bounds gameObjectSprite) {
        return gameObjectSprite.max.y < _levelBounds.min.y;
    }

    bool IsOnBottom(Vector3 gameObjectPosition) {
        return gameObjectPosition.y < _levelBounds.min.y;
    }
}
