/*
 * Makes scene objects in code: each helper creates a named GameObject under an optional parent,
 * sets whether it is active, and adds the component it is named after, so scene builders can chain
 * them. Images get a 4 by 4 sprite of one colour, and the camera helper tags its camera as the
 * main one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What a scene file holds, made in code: objects under their names, their components and fields. Art is a blank
    /// placeholder.
    /// </summary>
    public static class Build
    {
        public static GameObject Object(string aName, Transform aParent = null, bool aActive = true)
        {
            var go = new GameObject(aName);
            // With worldPositionStays false the child keeps its default local transform, so it
            // sits at its parent's origin.
            if (aParent != null) go.transform.SetParent(aParent, false);
            // Objects built inactive are not found by CommandReader's Find until something
            // activates them.
            go.SetActive(aActive);
            return go;
        }

        public static T Add<T>(string aName, Transform aParent = null, bool aActive = true) where T : Component
        {
            return Object(aName, aParent, aActive).AddComponent<T>();
        }

        public static Text Text(string aName, Transform aParent, string aText = "", bool aActive = true)
        {
            var t = Add<Text>(aName, aParent, aActive);
            t.text = aText;
            return t;
        }

        public static Image Image(string aName, Transform aParent, Color aColor, bool aActive = true)
        {
            var image = Add<Image>(aName, aParent, aActive);
            image.sprite = Sprite(aColor);
            return image;
        }

        /// <summary>A button: tapping it runs aOnClick, as a scene wires a Button's onClick.</summary>
        public static GameObject Button(string aName, Transform aParent, Action aOnClick, bool aActive = true)
        {
            var go = Object(aName, aParent, aActive);
            // The lambda wraps the plain Action so it can be added as a UnityAction listener.
            go.AddComponent<Button>().onClick.AddListener(() => aOnClick());
            return go;
        }

        /// <summary>A blank sprite of one colour.</summary>
        public static Sprite Sprite(Color aColor)
        {
            var texture = new Texture2D(4, 4);
            // The sprite covers the whole 4 by 4 texture with its pivot in the centre.
            texture.SetColor(aColor);
            return UnityEngine.Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        }

        public static AnimationClip Clip(string aName, float aLength, WrapMode aWrap, string aEvent = null, float aEventTime = 0f)
        {
            var clip = new AnimationClip { name = aName, length = aLength, wrapMode = aWrap };
            // With no event name the clip has no event; otherwise the method named aEvent is
            // called at aEventTime.
            if (aEvent != null) clip.AddEvent(new AnimationEvent { time = aEventTime, functionName = aEvent });
            return clip;
        }

        public static Camera MainCamera(Vector3 aPosition, Vector3 aEuler)
        {
            var camera = Add<Camera>("Main Camera");
            // Camera.main looks up this tag; CommandReader needs it to turn world positions into
            // screen points.
            camera.tag = "MainCamera";
            camera.transform.position = aPosition;
            camera.transform.rotation = Quaternion.Euler(aEuler);
            return camera;
        }
    }
}
