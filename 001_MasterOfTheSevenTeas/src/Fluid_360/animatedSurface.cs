/*
 * Runs a liquid-surface simulation and feeds its heights into a drawable mesh, either on the
 * caller's thread through updateSurface or on a worker thread that the first addForce call starts.
 * addForce and the worker trade between two force-matrix slots and two average-height slots. The
 * shared buffer flag picks the slots, and the worker flips it after each pass, so input and output
 * each sit in the slot the current pass is not using. Drawing is handed to the mesh, and
 * getAverageSurfaceHeight reads back the height from the last finished pass.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Threading;

namespace Fluid_360
{
    class animatedSurface
    {
        /// <summary>
        /// Created in the constructor but started only by addForce; its loop runs until runThread
        /// is set false.
        /// </summary>
        private Thread thread;
        public simpleLiquidSurface surface;
        public PlaneSurface meshSurface;

        private float[][] forceMatrix;

        /// <summary>
        /// Set true by the constructor; when true the worker reads forceMatrixB0 and writes
        /// AverageSurfaceHeightB0, when false it uses the B1 slots, and addForce and
        /// getAverageSurfaceHeight use the opposite slot.
        /// </summary>
        private bool buffer = false;
        private float[][] forceMatrixB0 = null;
        private float[][] forceMatrixB1 = null;

        private float AverageSurfaceHeightB0;
        private float AverageSurfaceHeightB1;

        public int numX, numY;

        public bool runThread = true;

        public animatedSurface(int numXIn, int numYIn, int shapeIn)
        {
            numX = numXIn;
            numY = numYIn;

            // Indexed [x][y], as the liquid surface reads it: numX columns of numY each.
            forceMatrix = new float[numX][];

            for (int x = 0; x < numX; x++)
            {
                float[] column = new float[numY];

                for (int y = 0; y < numY; y++)
                {
                    column[y] = 0;         
                }
                forceMatrix[x] = column;
            }
          
            surface = new simpleLiquidSurface(numX,numY);
            meshSurface = new PlaneSurface(numX, numY, shapeIn);

            buffer = true;

            thread = new Thread(updateSurfaceAsync);
        }

        /// <summary>
        /// Stores a reference to the caller's matrix, not a copy, in the slot the worker reads on
        /// its next pass: with buffer true it lands in B1, which the following pass reads once
        /// buffer has flipped.
        /// </summary>
        public void addForce(ref float[][] forceMatrixIn)
        {
            if (buffer == true)
            {
                forceMatrixB1 = forceMatrixIn;

                // On the first call B0 is still null, so both slots share the given matrix and the
                // worker's first pass, which reads B0, has a matrix to use.
                if (forceMatrixB0 == null)
                {
                    forceMatrixB0 = forceMatrixB1;
                }
            }
            else
            {
                forceMatrixB0 = forceMatrixIn;
            }

            if (thread.ThreadState == ThreadState.Unstarted)
            {
                thread.Start();
            }
        }

        /// <summary>
        /// Steps the simulation on the calling thread with forceMatrix, which the constructor fills
        /// with zeros and nothing else in this class writes.
        /// </summary>
        public void updateSurface()
        {
            surface.setPointDensitys(ref forceMatrix);

            surface.stepSurface();

            float[][] heights = surface.PointDensity;

            meshSurface.animateSurfaceHeights(ref heights);      
        }

        private void updateSurfaceAsync()
        {
            while (runThread == true)
            {
                thread.SetProcessorAffinity(3);

                if (buffer == true)
                {
                    surface.setPointDensitys(ref forceMatrixB0);                 
                }
                else
                {
                    surface.setPointDensitys(ref forceMatrixB1);  
                }

                surface.stepSurface();

                float[][] heights = surface.PointDensity;

                meshSurface.animateSurfaceHeights(ref heights);             

                if (buffer == true)
                {
                    AverageSurfaceHeightB0 = surface.AverageSurfaceHeight;
                }
                else
                {
                    AverageSurfaceHeightB1 = surface.AverageSurfaceHeight;
                }

                // Flipping last means the next addForce writes to the slot just read, and the
                // average written above becomes the one getAverageSurfaceHeight returns.
                buffer = !buffer;
            }
        }

        public void drawSurface(GraphicsDevice device, Matrix viewMatrix, Matrix projectionMatrix,Vector3 lightDirection, Effect effect,Texture2D reflectionTexture,Vector3 cameraPosition,Matrix reflectionMatrix,float colourSaturation,Vector4 colourIn)
        {
            meshSurface.drawSurface(device,viewMatrix,projectionMatrix,lightDirection,effect,reflectionTexture,cameraPosition,reflectionMatrix,colourSaturation,colourIn);
        }

        public void drawSurfaceReflectionsRefractionsShadows(GraphicsDevice device, Matrix viewMatrix, Matrix projectionMatrix, Vector3 lightDirection, Effect effect, Texture2D reflectionTexture, Vector3 cameraPosition, Matrix reflectionMatrix, float colourSaturation, Vector4 colourIn, Texture2D refractionMap, Texture2D shadowMap, Vector3 lightPosition, Matrix lightsViewProjection, float ambient)
        {
            meshSurface.drawSurfaceReflectionRefractionShadows(device, viewMatrix, projectionMatrix, lightDirection, effect, reflectionTexture, cameraPosition, reflectionMatrix, colourSaturation, colourIn,refractionMap, shadowMap, lightPosition, lightsViewProjection, ambient); 
        }

        public void drawSurfaceReflectionsShadows(GraphicsDevice device, Matrix viewMatrix, Matrix projectionMatrix, Vector3 lightDirection, Effect effect, Texture2D reflectionTexture, Vector3 cameraPosition, Matrix reflectionMatrix, float colourSaturation, Vector4 colourIn, Texture2D shadowMap, Vector3 lightPosition, Matrix lightsViewProjection, float ambient)
        {
            meshSurface.drawSurfaceReflectionShadows(device, viewMatrix, projectionMatrix, lightDirection, effect, reflectionTexture, cameraPosition, reflectionMatrix, colourSaturation, colourIn, shadowMap, lightPosition, lightsViewProjection, ambient);  
        }

        public float getAverageSurfaceHeight()
        {
            if (buffer == true)
            {
                return AverageSurfaceHeightB1;
            }
            else
            {
                return AverageSurfaceHeightB0;
            }
            
        }
    }
}
