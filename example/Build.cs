/*
 * Builds blank GameObjects, components, materials, clips and animator controllers in code, and
 * each helper returns what it made so calls can nest. Obj and Add are the base that the component
 * helpers go through. The animator helpers build on each other: State and Swing make states, On
 * and AtEnd make transitions, Layer groups them and Controller wraps the layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Small helpers to build blank placeholder objects in code.</summary>
public static class Build
{
    /// <summary>
    /// Layer index that the prefabs give to floor tiles and walls.
    /// </summary>
    public const int EnvironmentLayer = 8;
    /// <summary>
    /// Index of Unity's built-in Ignore Raycast layer.
    /// </summary>
    public const int IgnoreRaycastLayer = 2;

    public static GameObject Obj(string name, GameObject parent = null, Vector3? local = null, bool active = true)
    {
        var g = new GameObject(name);
        // Parenting passes false for world-position-stays, so the local position set next is
        // measured from the parent; without a parent it is a world position.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        // A null local position puts the object at the parent's origin, or at the world origin
        // when there is no parent.
        g.transform.localPosition = local ?? Vector3.zero;
        // New objects start active, so only the inactive case needs a call.
        if (!active) g.SetActive(false);
        return g;
    }

    public static T Add<T>(GameObject g, Action<T> init = null) where T : Component
    {
        T c = g.AddComponent<T>();
        // The init callback runs on the new component before it is returned, so callers can set
        // its fields in one expression.
        init?.Invoke(c);
        return c;
    }

    public static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false) =>
        Add<BoxCollider>(g, b => { b.center = center; b.size = size; b.isTrigger = trigger; });

    public static Material PlainMaterial(string name) => new Material(name, "_Color", "_OutlineColor", "_MainTex");

    /// <summary>
    /// Each renderer gets one material of its own, named after the GameObject.
    /// </summary>
    public static MeshRenderer Mesh(GameObject g) =>
        Add<MeshRenderer>(g, r => r.sharedMaterials = new[] { PlainMaterial(g.name) });

    /// <summary>
    /// count caps the live particles; speed and lifetime are the start values given to each
    /// particle.
    /// </summary>
    public static ParticleSystem Particles(GameObject g, int count = 10, float speed = 1, float lifetime = 2) =>
        Add<ParticleSystem>(g, p => { p.maxParticles = count; p.startSpeed = speed; p.startLifetime = lifetime; });

    public static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

    public static UISprite Sprite(GameObject parent, string name, int width = 64, int height = 64, bool active = true)
    {
        // The sprite goes on a new child object, and its name is used for that object and also as
        // the sprite name.
        var g = Obj(name, parent, null, active);
        return Add<UISprite>(g, s => { s.width = width; s.height = height; s.spriteName = name; });
    }

    public static UILabel Label(GameObject parent, string name, string text = "")
    {
        var g = Obj(name, parent);
        return Add<UILabel>(g, l => l.text = text);
    }

    /// <summary>A button that runs the method the scene wires to it when clicked.</summary>
    public static UIButton Button(GameObject g, MonoBehaviour target, string method) =>
        Add<UIButton>(g, b => b.onClick.Add(new EventDelegate(target, method)));

    public static Animator Animator(GameObject g, RuntimeAnimatorController c) =>
        Add<Animator>(g, a => a.runtimeAnimatorController = c);

    /// <summary>
    /// Each event pairs a time within the state with the name of the event fired at that time; with
    /// no events the list stays empty.
    /// </summary>
    public static AnimatorState State(string name, float length, bool loop = false, params (float, string)[] events)
    {
        var s = new AnimatorState { name = name, length = length, loop = loop };
        s.events.AddRange(events);
        return s;
    }

    /// <summary>
    /// A one-shot state that turns the named bone from one angle to another over its length.
    /// </summary>
    public static AnimatorState Swing(string name, float length, string bone, float from, float to, params (float, string)[] events)
    {
        var s = State(name, length, false, events);
        s.bone = bone;
        s.boneFrom = from;
        s.boneTo = to;
        return s;
    }

    /// <summary>
    /// A from of null lets the transition fire from any state.
    /// </summary>
    public static AnimatorTransition On(string from, string to, string trigger) =>
        new AnimatorTransition { from = from, to = to, trigger = trigger };

    /// <summary>
    /// Fires when the from state finishes, with no trigger needed.
    /// </summary>
    public static AnimatorTransition AtEnd(string from, string to) =>
        new AnimatorTransition { from = from, to = to, atEnd = true };

    public static AnimatorLayer Layer(string name, float weight, AnimatorState[] states, params AnimatorTransition[] transitions)
    {
        // The first state becomes the default, so the states array must not be empty.
        var l = new AnimatorLayer { name = name, weight = weight, defaultState = states[0].name };
        l.states.AddRange(states);
        l.transitions.AddRange(transitions);
        return l;
    }

    public static RuntimeAnimatorController Controller(params AnimatorLayer[] layers)
    {
        var c = new RuntimeAnimatorController { name = "Controller" };
        c.layers.AddRange(layers);
        return c;
    }

    /// <summary>The usual unit controller: idle, the named actions, hit and death from any state.</summary>
    public static RuntimeAnimatorController UnitController(params AnimatorState[] actions)
    {
        // Every unit gets a looping Idle plus Hit and Death; Death and Hit can be reached from any
        // state, and Hit falls back to Idle.
        var states = new List<AnimatorState> { State("Idle", 1, true), State("Hit", 0.3f), State("Death", 1) };
        var transitions = new List<AnimatorTransition> { On(null, "Death", "Death"), On(null, "Hit", "Hit"), AtEnd("Hit", "Idle") };
        foreach (var a in actions)
        {
            states.Add(a);
            // Each action is entered from Idle by a trigger with the action's own name and returns
            // to Idle at its end. For example, UnitController(State("Attack", 0.5f)) gives four
            // states and five transitions.
            transitions.Add(On("Idle", a.name, a.name));
            transitions.Add(AtEnd(a.name, "Idle"));
        }
        // One layer named Base at full weight; Idle is its default because it comes first in the
        // list.
        return Controller(Layer("Base", 1, states.ToArray(), transitions.ToArray()));
    }
}
