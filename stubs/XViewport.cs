// Stand-in for the engine's camera, its mouse controller and sky box. Nothing is drawn or animated:
// each keeps what the program gives it.
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace SGP.XSpace
{
    public struct XViewportMouseControllerState
    {
        public Vector3 Center { get; private set; }
        public float Distance { get; private set; }
        public float YawAngle { get; private set; }
        public float PitchAngle { get; private set; }

        /// <summary>A view of the centre from the distance, with the angles in degrees.</summary>
        public static XViewportMouseControllerState CreateDgr(Vector3 center, float distance, float yawAngle, float pitchAngle)
        {
            return new XViewportMouseControllerState { Center = center, Distance = distance, YawAngle = yawAngle, PitchAngle = pitchAngle };
        }
    }

    public class XViewportMouseController
    {
        public XViewportMouseController()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
        public float AutoRotationSpeedDgr { get; set; }
        public XViewportMouseControllerState State { get; private set; }

        /// <summary>Moves the view to the state; here at once, not over the seconds given.</summary>
        public void Animate(XViewportMouseControllerState state, float seconds)
        {
            State = state;
        }
    }

    public class XViewport
    {
        public XViewport()
        {
            Camera = new XSprite("Camera", Color.Empty, null);
        }

        public XSprite Camera { get; private set; }
    }

    public class XSkyBox
    {
        public XSkyBox(XBoxTextures textures)
        {
            Textures = textures;
        }

        public XBoxTextures Textures { get; private set; }
    }

    /// <summary>The six textures of a box, from a resource of the type's assembly.</summary>
    public class XBoxTextures
    {
        public XBoxTextures(Type type, string resourceName)
        {
            Type = type;
            ResourceName = resourceName;
        }

        public Type Type { get; private set; }
        public string ResourceName { get; private set; }
    }
}
