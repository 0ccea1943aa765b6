// Stand-in for the engine's scene. It draws no 3D: a sprite keeps what it was made with and what is
// set on it, so that a person or a test can see the scene that the program built. The bool flags that
// the program passes are the engine's drawing options and are not kept.
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace SGP.XSpace
{
    public class XMaterial
    {
        public int Alpha = 255;
    }

    public class XSprite
    {
        public XSprite(string kind, Color color, string source, params float[] sizes)
        {
            Kind = kind;
            Color = color;
            Source = source;
            Sizes = sizes;
            Scale = new Vector3(1, 1, 1);
            Material = new XMaterial();
            Children = new List<XSprite>();
        }

        public string Kind { get; private set; }
        public Color Color { get; private set; }
        /// <summary>The texture, model file or text that the sprite was made from.</summary>
        public string Source { get; private set; }
        public float[] Sizes { get; private set; }
        public Vector3 Position { get; private set; }
        public Vector3 Scale { get; private set; }
        public Vector3 OrientationDgr { get; private set; }
        public Vector3 Velocity { get; private set; }
        public XMaterial Material { get; private set; }
        public XSprite Parent { get; private set; }
        public List<XSprite> Children { get; private set; }

        public void SetPosition(float x, float y, float z)
        {
            Position = new Vector3(x, y, z);
        }

        public void SetScale(float scale)
        {
            SetScale(scale, scale, scale);
        }

        public void SetScale(float x, float y, float z)
        {
            Scale = new Vector3(x, y, z);
        }

        public void SetVelocity(float x, float y, float z)
        {
            Velocity = new Vector3(x, y, z);
        }

        public void SetOrientationDgr(float x, float y, float z)
        {
            OrientationDgr = new Vector3(x, y, z);
        }

        public void SetOrientationDgr(float x, float y, float z, bool flag)
        {
            SetOrientationDgr(x, y, z);
        }

        /// <summary>Makes the sprite a child of this one, taking it from its former parent.</summary>
        public void Add(XSprite child)
        {
            if (child.Parent != null)
                child.Parent.Children.Remove(child);
            child.Parent = this;
            Children.Add(child);
        }

        /// <summary>Copies the sprite with copies of its children, outside any parent.</summary>
        public XSprite Clone()
        {
            XSprite clone = (XSprite)MemberwiseClone();
            clone.Parent = null;
            clone.Material = new XMaterial { Alpha = Material.Alpha };
            clone.Children = new List<XSprite>();
            foreach (XSprite child in Children)
                clone.Add(child.Clone());
            return clone;
        }
    }

    /// <summary>Makes the basic shapes and puts them into the world.</summary>
    public class XPrimitives
    {
        readonly XSprite world;

        internal XPrimitives(XSprite world)
        {
            this.world = world;
        }

        /// <summary>Puts the sprite into the world at x, y, z.</summary>
        internal XSprite Add(XSprite sprite, float x, float y, float z)
        {
            sprite.SetPosition(x, y, z);
            world.Add(sprite);
            return sprite;
        }

        public XSprite AddRectangle(float x1, float y1, float z1, float x2, float y2, float z2, string texture)
        {
            return Add(new XSprite("Rectangle", Color.Empty, XSpace.Load(texture), x1, y1, z1, x2, y2, z2), 0, 0, 0);
        }

        public XSprite AddRectangle(float x1, float y1, float z1, float x2, float y2, float z2, Color color, bool flag)
        {
            return Add(new XSprite("Rectangle", color, null, x1, y1, z1, x2, y2, z2), 0, 0, 0);
        }

        public XSprite AddText(string text, Font font, Color color)
        {
            return AddText(0, 0, 0, text, font, color);
        }

        public XSprite AddText(float x, float y, float z, string text, Font font, Color color)
        {
            return Add(new XSprite("Text", color, text), x, y, z);
        }

        public XSprite AddBox(float x, float y, float z, float width, float height, float depth, Color color, bool flag)
        {
            return Add(new XSprite("Box", color, null, width, height, depth), x, y, z);
        }

        public XSprite AddSphere(float x, float y, float z, float radius, Color color, bool flag)
        {
            return Add(new XSprite("Sphere", color, null, radius), x, y, z);
        }

        public XSprite AddTriangle(float x1, float y1, float z1, float x2, float y2, float z2, float x3, float y3, float z3, Color color, bool flag)
        {
            return Add(new XSprite("Triangle", color, null, x1, y1, z1, x2, y2, z2, x3, y3, z3), 0, 0, 0);
        }

        public XSprite AddCylinder(float x, float y, float z, float radius1, float radius2, float length, int slices, Color color, bool flag)
        {
            return Add(new XSprite("Cylinder", color, null, radius1, radius2, length, slices), x, y, z);
        }
    }
}
