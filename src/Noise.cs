// The game's smooth noise helper: 3D value noise (hashed lattice, smoothstep blend), values in [0, 1].
namespace Util
{
    public static class Noise
    {
        /// <summary>
        /// Blends the hashed values at the eight lattice corners around the point; the weights sum
        /// to 1, so the result stays in [0, 1].
        /// </summary>
        public static float GetNoise(double x, double y, double z)
        {
            int ix = (int)System.Math.Floor(x), iy = (int)System.Math.Floor(y), iz = (int)System.Math.Floor(z);
            double fx = Fade(x - ix), fy = Fade(y - iy), fz = Fade(z - iz), v = 0;
            for (int c = 0; c < 8; c++)
            {
                // The bits of c pick the corner: c = 5 (binary 101) is (ix+1, iy, iz+1).
                int dx = c & 1, dy = (c >> 1) & 1, dz = c >> 2;
                v += (dx == 1 ? fx : 1 - fx) * (dy == 1 ? fy : 1 - fy) * (dz == 1 ? fz : 1 - fz) * Hash(ix + dx, iy + dy, iz + dz);
            }
            return (float)v;
        }

        static double Fade(double t)
        {
            // Smoothstep: gives 0 at t = 0 and 1 at t = 1, and is flat at both ends; t = 0.5 gives
            // 0.5.
            return t * t * (3 - 2 * t);
        }

        static double Hash(int x, int y, int z)
        {
            unchecked
            {
                uint h = (uint)(x * 73856093 ^ y * 19349663 ^ z * 83492791);
                h ^= h >> 13; h *= 0x5bd1e995; h ^= h >> 15;
                return (h & 0xFFFFFF) / (double)0xFFFFFF;
            }
        }
    }
}
