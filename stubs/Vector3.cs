// Stand-in for Managed DirectX's Vector3, which no registry serves: the constructor and the three
// coordinates, nothing of its math.
namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
