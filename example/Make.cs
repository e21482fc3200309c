/*
 * Static builders that create GameObjects and attach configured components. Object is the base
 * that Text, Image and Toggle create through, while Sprite, Box, Circle, Body, Clip and Add attach
 * to an object already made. Event builds an AnimationEvent that Clip places on a new clip of the
 * object's Animator.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Small builders shared by the example's scenes and prefabs.
public static class Make {
    public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", string layer = "Default") {
        var go = new GameObject(name);
        if (parent != null) {
            // Parenting with worldPositionStays false before setting localPosition makes x and y
            // relative to the parent. With no parent they are world coordinates, and z is always
            // 0.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    public static SpriteRenderer Sprite(GameObject go, float width = 1, float height = 1, int sortingOrder = 0) {
        var renderer = go.AddComponent<SpriteRenderer>();
        // Each renderer gets its own new Sprite, named after its object. The picture's width and
        // height come from size.
        renderer.sprite = new Sprite();
        renderer.sprite.name = go.name;
        renderer.size = new Vector2(width, height);
        renderer.sortingOrder = sortingOrder;
        return renderer;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false, float offsetX = 0, float offsetY = 0) {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        box.offset = new Vector2(offsetX, offsetY);
        return box;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger = false) {
        var circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    public static Rigidbody2D Body(GameObject go, float gravityScale = 1, bool kinematic = false) {
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = gravityScale;
        body.isKinematic = kinematic;
        return body;
    }

    public static Animator Clip(GameObject go, string state, float length, bool loop, params AnimationEvent[] events) {
        var animator = go.GetComponent<Animator>();
        // An existing Animator is reused, so calling Clip twice on one object adds both clips to
        // the same animator. The level template does this with Idle and Selected.
        if (animator == null) {
            animator = go.AddComponent<Animator>();
        }
        var clip = new AnimationClip();
        clip.name = state;
        clip.length = length;
        clip.isLooping = loop;
        // Events keep the given order. One timed at the clip's length, such as DestroyNow at 0.5
        // on a 0.5 clip, fires as the clip ends.
        foreach (var animationEvent in events) {
            clip.AddEvent(animationEvent);
        }
        animator.AddClip(clip);
        return animator;
    }

    public static AnimationEvent Event(float time, string function, string stringArg = null, float floatArg = 0) {
        var animationEvent = new AnimationEvent();
        animationEvent.time = time;
        animationEvent.functionName = function;
        animationEvent.stringParameter = stringArg;
        animationEvent.floatParameter = floatArg;
        return animationEvent;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "") {
        var textComponent = Object(name, parent).AddComponent<TextMeshProUGUI>();
        textComponent.text = text;
        return textComponent;
    }

    public static Image Image(string name, Transform parent) {
        return Object(name, parent).AddComponent<Image>();
    }

    public static Toggle Toggle(string name, Transform parent, bool isOn = false) {
        var toggle = Object(name, parent).AddComponent<Toggle>();
        Image("Background", toggle.transform);
        toggle.isOn = isOn;
        return toggle;
    }

    public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component {
        var component = go.AddComponent<T>();
        // The setup callback runs after AddComponent and before the component is returned, so
        // callers can set fields inline.
        if (setup != null) {
            setup(component);
        }
        return component;
    }

    public static Transform PrefabHolder(string name) {
        var holder = new GameObject(name);
        // The holder is inactive, so the active children built under it stay dormant, while clones
        // made from them start active.
        holder.SetActive(false);
        return holder.transform;
    }
}
