/*
 * Animates the water surface from short-lived object interactions. Objects register pushes with
 * addSurfaceInteraction. Each updateSurfaceManager call turns the live pushes into a per-node
 * force grid, adds a correction that pulls the average height back toward zero, and passes the
 * grid to the surface. It then ages the interactions, so each one is applied for four updates
 * before it is dropped. The grid is a numX by numY jagged array allocated once in Initialize and
 * zeroed at every update. draw renders with or without refraction, using the maps and colours last
 * passed to updateMaps and setSurfaceParameters.
 */
using System;
using System.Collections.Generic;
using Fluid_360;
using MotSTLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// One push on the surface: a centre in world units, an impact radius, a strength, and
    /// lifeSpan, which counts the updates it has been applied; updateInteractionsList removes it
    /// once lifeSpan reaches 4.
    /// </summary>
    public struct objectSurfaceData
    {
        public float impactRadius;
        public Vector3 centrePoint;
        public float heightMultiplier;
        public int lifeSpan;

        public objectSurfaceData(float impactRadiusIn, Vector3 centrePointIn, float heightMultiplierIn)
        {
            impactRadius = impactRadiusIn;
            centrePoint = centrePointIn;
            heightMultiplier = heightMultiplierIn;
            lifeSpan = 0;
        }
    }

    public class SurfaceManager
    {
        private animatedSurface surface;


        private List<objectSurfaceData> objectSurfaceInteractions;
        /// <summary>
        /// Total game time in milliseconds at the last level check; checkSurfaceLevel corrects the
        /// level at most once per 100 ms.
        /// </summary>
        private float levelCheckTimer;

        private bool useRefraction;

        private Vector4 surfaceColor;
        private float surfaceColorSaturation;

        private Texture2D reflectionMap;
        private Texture2D refractionMap;
        private Texture2D shadowMap;

        public bool drawSurface;

        /// <summary>
        /// Force per grid node, indexed [x][z]; zeroed and refilled on every update rather than
        /// reallocated.
        /// </summary>
        private float[][] forceMatrix;

        

        /// <summary>
        /// Constructor
        /// </summary>
        public SurfaceManager()
        {
            Initialize();
        }

        private void Initialize()
        {
            surface = new animatedSurface(116,116, 2);

            objectSurfaceInteractions = new List<objectSurfaceData>();

            // Built after the surface because its size comes from surface.numX and numY.
            forceMatrix = initialiseForceMatrix();
        }

        public void updateSurfaceManager(GameTime gameTime)
        {
            // The order matters. The grid is rebuilt from the current interactions, the level
            // correction is added on top, the result is passed to the surface, and only then are
            // the interactions aged.
            createForceMatrix();
            checkSurfaceLevel(gameTime, ref forceMatrix);

            surface.addForce(ref forceMatrix);

            updateInteractionsList();
        }

        private void updateInteractionsList()
        {
            for (int i = 0; i < objectSurfaceInteractions.Count; i++)
            {
                // objectSurfaceData is a struct, so the list returns a copy; the copy is changed
                // and written back, or the increment would be lost.
                objectSurfaceData newData = objectSurfaceInteractions[i];
                newData.lifeSpan++;
                objectSurfaceInteractions[i] = newData;
                if (objectSurfaceInteractions[i].lifeSpan >= 4)
                {
                    // Stepping i back after RemoveAt stops the element that shifted into slot i
                    // from being skipped.
                    objectSurfaceInteractions.RemoveAt(i);
                    i--;
                }
            }
        }

        public void draw(GraphicsDevice graphics, Matrix viewMatrix, Matrix projectionMatrix,Vector3 lightDirection, Effect effect,Vector3 cameraPosition, Matrix reflectionMatrix, Vector3 lightPosition, Matrix lightsViewProjection, float ambient)
        {
            if (drawSurface)
            {
                // Both variants read the maps stored by updateMaps; only the refraction one also
                // uses refractionMap.
                if (useRefraction)
                {
                    surface.drawSurfaceReflectionsRefractionsShadows(graphics, viewMatrix, projectionMatrix, lightDirection, effect, reflectionMap, cameraPosition, reflectionMatrix, surfaceColorSaturation, surfaceColor, refractionMap, shadowMap, lightPosition, lightsViewProjection, ambient);
                }
                else
                {
                    surface.drawSurfaceReflectionsShadows(graphics, viewMatrix, projectionMatrix, lightDirection, effect, reflectionMap, cameraPosition, reflectionMatrix, surfaceColorSaturation, surfaceColor, shadowMap, lightPosition, lightsViewProjection, ambient);
                }
            }
        }

        public void setDrawSurface(bool drawSurfaceIn)
        {
            drawSurface = drawSurfaceIn;
        }

        public void setSurfaceParameters(Vector4 surfaceColorIn, float surfaceColorSaturationIn, bool useRefractionIn)
        {
            surfaceColor = surfaceColorIn;
            surfaceColorSaturation = surfaceColorSaturationIn;

            useRefraction = useRefractionIn;
        }

        public void updateMaps(Texture2D reflectionMapIn, Texture2D refractionMapIn, Texture2D shadowMapIn)
        {
            reflectionMap = reflectionMapIn;
            refractionMap = refractionMapIn;
            shadowMap = shadowMapIn;
        }

        /// <summary>
        /// Every call adds a new entry, so an object that calls this once per surface update keeps
        /// four entries live, with lifeSpans 0 to 3, when the grid is built.
        /// </summary>
        public void addSurfaceInteraction(float impactRadiusIn,Vector3 centrePointIn, float heightMultiplierIn)
        {
            objectSurfaceData newInteraction = new objectSurfaceData(impactRadiusIn, centrePointIn, heightMultiplierIn);
            objectSurfaceInteractions.Add(newInteraction);
        }

        private float[][] initialiseForceMatrix()
        {

            float[][] newForceMatrix = new float[surface.numX][];

            for (int i = 0; i < surface.numX; i++)
            {
                float[] newArray = new float[surface.numY];
                for (int j = 0; j < surface.numY; j++)
                {
                    newArray[j] = 0.0f;
                }

                newForceMatrix[i] = newArray;
            }

            return newForceMatrix;
        }

        private void createForceMatrix()
        {
            for (int i = 0; i < surface.numX; i++)
            {
                for (int j = 0; j < surface.numY; j++)
                {
                    forceMatrix[i][j] = 0.0f;
                }
            }

            for (int i = 0; i < objectSurfaceInteractions.Count; i++)
            {
                // An interaction is kept only if the square of half-width impactRadius/2 around
                // its centre lies strictly inside the grid's world extent (0 to node count × node
                // spacing); one that touches or crosses an edge adds no force.
                if (objectSurfaceInteractions[i].centrePoint.X + (objectSurfaceInteractions[i].impactRadius / 2) < surface.numX*surface.meshSurface.surfaceMultiplier && objectSurfaceInteractions[i].centrePoint.X - (objectSurfaceInteractions[i].impactRadius / 2) > 0
                    && objectSurfaceInteractions[i].centrePoint.Z + (objectSurfaceInteractions[i].impactRadius / 2) < surface.numY * surface.meshSurface.surfaceMultiplier && objectSurfaceInteractions[i].centrePoint.Z - (objectSurfaceInteractions[i].impactRadius / 2) > 0)
                {
                    Vector3[] nodes;
                    // A radius below 1 hits the single nearest node at full heightMultiplier; a
                    // larger one covers every node in the circle's bounding box, scaled by
                    // distance.
                    if (objectSurfaceInteractions[i].impactRadius < 1)
                    {
                        nodes = findNearestPoint(objectSurfaceInteractions[i].centrePoint, objectSurfaceInteractions[i].heightMultiplier);
                    }
                    else
                    {
                        nodes = findPointsCoveredByCircle(objectSurfaceInteractions[i].impactRadius, objectSurfaceInteractions[i].centrePoint, objectSurfaceInteractions[i].heightMultiplier);   
                    }

                    for (int j = 0; j < nodes.Length; j++)
                    {
                        // The value is written, not added, so where interactions overlap the one
                        // later in the list sets the node. Z holds the height, which is negated
                        // into the force.
                        forceMatrix[(int)nodes[j].X][(int)nodes[j].Y] = -nodes[j].Z;
                    }

                }
            }
        }

        private void checkSurfaceLevel(GameTime gameTime, ref float[][] forceMatrix)
        {
            // Throttled to once per 100 ms of total game time.
            if (gameTime.TotalGameTime.TotalMilliseconds - levelCheckTimer > 100)
            {
                levelCheckTimer = (float)gameTime.TotalGameTime.TotalMilliseconds;
                // An average outside ±0.1 adds -average/2 to every node, so an average of -0.4
                // adds +0.2 and an average of 0.4 adds -0.2. Within ±0.1 nothing is added.
                if (surface.getAverageSurfaceHeight() < -0.1)
                {
                    addOffsetToMatrix(ref forceMatrix, -1 * surface.getAverageSurfaceHeight() / 2);
                    // Past ±2 the surface is cleared. That also zeroes the grid, including the
                    // offset just added, so this update passes no force.
                    if (surface.getAverageSurfaceHeight() < -2)
                    {
                        clearSurface();
                    }
                }
                else if (surface.getAverageSurfaceHeight() > 0.1)
                {
                    addOffsetToMatrix(ref forceMatrix, -1 * surface.getAverageSurfaceHeight() / 2);
                    if (surface.getAverageSurfaceHeight() > 2)
                    {
                        clearSurface();
                    }
                }
            }
        }

        private void addOffsetToMatrix(ref float[][] matrix, float offset)
        {
            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    matrix[i][j] = matrix[i][j] + offset;
                }
            }
        }

        private Vector3[] findPointsCoveredByCircle(float circleRadius, Vector3 centrePoint, float heightMultiplier)
        {

            float nodeSpacing = surface.meshSurface.surfaceMultiplier;

            // Node indices whose positions fall inside the circle's bounding box. For example,
            // with spacing 2, centre (20, 0, 30) and radius 5.5: xMin = ceil(14.5/2) = 8, xMax =
            // floor(25.5/2) = 12, zMin = ceil(24.5/2) = 13, zMax = floor(35.5/2) = 17, which gives
            // 25 nodes.
            float xMin = (float)Math.Ceiling((centrePoint.X - circleRadius) / nodeSpacing);
            float zMin = (float)Math.Ceiling((centrePoint.Z - circleRadius) / nodeSpacing);

            float xMax = (float)Math.Floor((centrePoint.X + circleRadius) / nodeSpacing);
            float zMax = (float)Math.Floor((centrePoint.Z + circleRadius) / nodeSpacing);

            // Clamped to the valid index range 0 to num − 1 on each axis.
            if (xMin < 0)
                xMin = 0;
            if (zMin < 0)
                zMin = 0;
            if (xMax > surface.numX - 1)
                xMax = surface.numX - 1;
            if (zMax > surface.numY - 1)
                zMax = surface.numY - 1;


            int tempCount = 0;
            float tempHeight;

            // One entry per node in the clamped box, filled in x-then-z order.
            Vector3[] nodeNumbers = new Vector3[(int)(xMax - xMin + 1) * (int)(zMax - zMin + 1)];

            for (int i = (int)xMin; i <= xMax; i++)
            {
                for (int j = (int)zMin; j <= zMax; j++)
                {
                    // Squared distance over squared radius: 0 at the centre, 1 at the rim, and
                    // above 1 in the box corners outside the circle. In the example above, node
                    // (12, 15) sits at (24, 30), giving 16/30.25 ≈ 0.53 × heightMultiplier.
                    tempHeight = (float)((Math.Pow(centrePoint.X - (i * nodeSpacing), 2) +
                        Math.Pow(centrePoint.Z - (j * nodeSpacing),2)) / Math.Pow(circleRadius,2));

                    nodeNumbers[tempCount] = new Vector3(i, j, tempHeight * heightMultiplier);
                    tempCount++;
                }
            }

            return nodeNumbers;
        }

        private Vector3[] findNearestPoint(Vector3 centrePoint, float heightMultiplier)
        {

            float nodeSpacing = surface.meshSurface.surfaceMultiplier;
            // halfDiagonal = 1.1 × spacing / √2 ≈ 0.78 × spacing, so the box is about 1.56
            // spacings wide and holds one or two node indices on each axis.
            float halfDiagonal = (float)(Math.Sqrt(2 * Math.Pow((nodeSpacing * 1.1) / 2, 2)));

            float xMin = (float)Math.Ceiling((centrePoint.X - halfDiagonal) / nodeSpacing);
            float zMin = (float)Math.Ceiling((centrePoint.Z - halfDiagonal) / nodeSpacing);

            float xMax = (float)Math.Floor((centrePoint.X + halfDiagonal) / nodeSpacing);
            float zMax = (float)Math.Floor((centrePoint.Z + halfDiagonal) / nodeSpacing);

            // Near the far edge the box can reach past the last node, so it is clamped to the grid.
            if (xMax > surface.numX - 1)
                xMax = surface.numX - 1;
            if (zMax > surface.numY - 1)
                zMax = surface.numY - 1;

            Vector3[] nodeNumbers = new Vector3[1];
                       

            float x;
            float z;

            // Picks the closer of the two candidates, with ties going to xMax. For example, with
            // spacing 2 and x = 5.3: xMin = ceil(3.74/2) = 2, xMax = floor(6.86/2) = 3, the
            // distances are 1.3 and 0.7, so node 3 is chosen. When xMin equals xMax both branches
            // give the same node.
            if (centrePoint.X - (xMin * nodeSpacing) < (xMax * nodeSpacing) - centrePoint.X)
            {
                x = xMin;
            }
            else
            {
                x = xMax;
            }

            if (centrePoint.Z - (zMin * nodeSpacing) < (zMax * nodeSpacing) - centrePoint.Z)
            {
                z = zMin;
            }
            else
            {
                z = zMax;
            }

            // Z is heightMultiplier itself, not scaled by distance, so this node gets the full
            // force.
            nodeNumbers[0] = new Vector3(x, z, heightMultiplier);

            return nodeNumbers;
        }


        public void stopThread()
        {
            // Only clears the surface's runThread flag.
            surface.runThread = false;
        }

        /// <summary>
        /// Zeroes the force grid, drops every pending interaction and resets the surface mesh;
        /// checkSurfaceLevel calls it when the average height passes ±2.
        /// </summary>
        public void clearSurface()
        {
            for (int i = 0; i < forceMatrix.Length; i++)
            {
                for (int j = 0; j < forceMatrix[i].Length; j++)
                {
                    forceMatrix[i][j] = 0;
                }
            }
            objectSurfaceInteractions.Clear();

            surface.surface.resetSurface();
        }
   }
}
