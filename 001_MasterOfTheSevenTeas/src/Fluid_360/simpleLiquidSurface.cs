namespace Fluid_360
{
    /// <summary>
    /// Height field on a grid of surfaceWidth × surfaceHeight. Each point keeps a height
    /// (pointDensity) and a velocity.
    /// </summary>
    internal class simpleLiquidSurface
    {
        private int surfaceWidth;

        private int surfaceHeight;

        private float[][] pointDensity;

        // the velocity on the matrix points
        private float[][] pointVels;

        // used to determine where the center of mass is of the fluid
        private float averageSurfaceHeight;

        public float AverageSurfaceHeight
        {
            get
            {
                return averageSurfaceHeight;
            }
        }

        public float[][] PointDensity
        {
            get
            {
                return pointDensity;
            }
        }

        public simpleLiquidSurface(int gridWidthIn, int gridHeightIn)
        {
            surfaceWidth = gridWidthIn;
            surfaceHeight = gridHeightIn;

            pointDensity = new float[gridWidthIn][];
            pointVels = new float[gridWidthIn][];

            initializePoints();
        }

        private void initializePoints()
        {
            for (int i = 0; i < surfaceWidth; i++)
            {
                float[] density = new float[surfaceHeight];
                float[] vel = new float[surfaceHeight];

                for (int j = 0; j < surfaceHeight; j++)
                {
                    density[j] = 0.0f;
                    vel[j] = 0.0f;
                }

                pointDensity[i] = density;
                pointVels[i] = vel;
            }
        }

        /// <summary>
        /// The matrix must be at least surfaceWidth × surfaceHeight. Its values are added on top of
        /// the current heights; they do not replace them.
        /// </summary>
        public void setPointDensitys(ref float[][] modifyingMatrix)
        {
            for (int i = 0; i < surfaceWidth; i++)
            {
                for (int j = 0; j < surfaceHeight; j++)
                {
                    // Outside disturbances build up here until the next step spreads them across
                    // the grid.
                    pointDensity[i][j] = pointDensity[i][j] + modifyingMatrix[i][j];
                }
            }
        }

        // calls the relevant step function
        public void stepSurface()
        {
            stepSurface1();
        }

        // differential wave model
        private void stepSurface1()
        {
            float fLeft, fRight, fTop, fBottom;
            // These constants together set the wave speed. The effective gain is timeStep² × 32 ×
            // 32 ≈ 0.037 per unit of Laplacian.
            float timeStep = 0.006f;
            float distanceBetweenPoints = 1.0f;
            float intensityScale = 32.0f;
            float averageDeriv;

            float totalSumOfPoints = 0.0f;
            float counter = 0.0f;

            // for each point on the surface
            for (int i = 0; i < surfaceWidth; i++)
            {
                for (int j = 0; j < surfaceHeight; j++)
                {
                    // Points on the edge reuse their own height for the missing neighbour, so no
                    // slope crosses the border and waves reflect.
                    if (i == 0)
                    {
                        // if it's on the west border then use the point itself as the left neighbour
                        fLeft = pointDensity[i][j];
                    }
                    else
                    {
                        fLeft = pointDensity[i - 1][j];
                    }

                    if (i == surfaceWidth - 1)
                    {
                        // if it's on the east border then use the point itself as the right neighbour
                        fRight = pointDensity[i][j];
                    }
                    else
                    {
                        fRight = pointDensity[i + 1][j];
                    }

                    if (j == 0)
                    {
                        // if it's on the north border then use the point itself as the top neighbour
                        fTop = pointDensity[i][j];
                    }
                    else
                    {
                        fTop = pointDensity[i][j - 1];
                    }

                    if (j == surfaceHeight - 1)
                    {
                        // if it's on the south border then use the point itself as the bottom neighbour
                        fBottom = pointDensity[i][j];
                    }
                    else
                    {
                        fBottom = pointDensity[i][j + 1];
                    }

                    // Discrete Laplacian: the sum of the four neighbours minus four times the
                    // centre. A flat area gives 0.
                    averageDeriv = (timeStep * timeStep) * (fLeft + fRight + fTop + fBottom - (4.0f * pointDensity[i][j])) / (distanceBetweenPoints * distanceBetweenPoints);

                    pointVels[i][j] = pointVels[i][j] + averageDeriv * intensityScale;
                    // Damping of 8% per step makes the ripples die out. Without it the waves would
                    // never settle.
                    pointVels[i][j] = pointVels[i][j] * 0.92f;

                    // The grid is updated in place, so later points already read neighbours from
                    // this step. The sweep is not a double buffer.
                    pointDensity[i][j] += pointVels[i][j] * intensityScale;

                    // A small constant sink makes the whole surface slowly drift downwards.
                    pointDensity[i][j] = pointDensity[i][j] - 0.00001f;

                    totalSumOfPoints += pointDensity[i][j];
                    counter++;
                }
            }

            // If either dimension is zero, counter stays 0 and the average comes out as NaN.
            averageSurfaceHeight = totalSumOfPoints / counter;
        }

        public void resetSurface()
        {
            for (int i = 0; i < pointDensity.Length; ++i)
            {
                for (int j = 0; j < pointDensity[i].Length; ++j)
                {
                    pointDensity[i][j] = 0.0f;
                    pointVels[i][j] = 0.0f;
                }
            }
        }
    }
}
