/*
 * Builds a flat grid of vertices in the XZ plane, indexes it as a square, a stepped circle or a
 * circle with smoothed edges, and draws it with one of three effect setups. The constructor builds
 * vertex positions and triangle indices once. Each frame, animateSurfaceHeights moves the vertices
 * up and down from a height grid and rebuilds the normals, and then one of the draw methods binds
 * effect parameters and sends the vertex and index arrays to the device. The index list decides
 * which part of the grid is drawn, and the draw calls use its length for the triangle count.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Fluid_360
{
    class PlaneSurface
    {
        /// <summary>
        /// Vertices are stored row by row: the vertex at grid column x and row y is at x + y *
        /// numX.
        /// </summary>
        VertexPositionNormalTexture[] vertices;
        int[] vertexIndex;
        int numX;
        int numY;
        /// <summary>
        /// Spacing between neighbouring vertices in world units; every shape's positions are
        /// computed from it.
        /// </summary>
        public float surfaceMultiplier;

        public PlaneSurface(int numXIn, int numYIn, int shape)
        {
            numX = numXIn;
            numY = numYIn;
            // With numX 64 the spacing is 3, so 64 vertices span 0 to 189 along X; rows along Z
            // use the same spacing.
            surfaceMultiplier = 192f / (float)numX;
            createSurfaceMesh(numX, numY, shape);
        }

        void createSurfaceMesh(int numX, int numY, int indexShape)
        {
            // The surface starts flat at height 0 with straight-up normals; animateSurfaceHeights
            // changes it later.
            vertices = new VertexPositionNormalTexture[numX * numY];
            
            for (int y = 0; y < numY; y++)
            {
                for (int x = 0; x < numX; x++)
                {
                    vertices[x + y * numX].Position = new Vector3((float)x * surfaceMultiplier, 0f, (float)y * surfaceMultiplier);
                    // Texture coordinates run from 0 at the first vertex to 1 at the last in each
                    // direction, so numX and numY must both be greater than 1.
                    vertices[x + y * numX].TextureCoordinate = new Vector2((float)x / ((float)numX - 1f), (float)y / ((float)numY - 1f));
                    vertices[x + y * numX].Normal = new Vector3(0f, 1f, 0f);
                }
            }

            // Create the triangle index orders
            switch (indexShape)
            {
                // Shape 0 indexes every grid cell, 1 only the cells inside a circle, and 2 that
                // circle plus filler triangles at its row ends.
                case 0:
                {
                    indexSquare(numX, numY);
                    break;
                }
                case 1:
                {
                    indexCircle(numX, numY);
                    break;

                }
                case 2:
                {
                    indexSmoothCircle(numX, numY);
                    break;
                }
                // Any other shape value leaves vertexIndex unset.
                default:
                {
                    break;

                }
            }
            
            

        }

        /// <summary>
        /// Each cell between four vertices becomes two triangles, six indices, stored at (x + y *
        /// (numX - 1)) * 6.
        /// </summary>
        void indexSquare(int numX, int numY)
        {
            // Created index triangles from the model
            vertexIndex = new int[(numX - 1) * (numY - 1) * 6];


            for (int y = 0; y < numY - 1; y++)
            {
                for (int x = 0; x < numX - 1; x++)
                {
                    // Ensure the pattern is always alternating, avoids sharp 90 degree edges on the triangles
                    if (x % 2 == 0)
                    {
                        // Even columns split the cell along the diagonal from (x, y) to (x + 1, y
                        // + 1). With numX 3, cell (0, 0) gives 0, 4, 3 and 0, 1, 4.
                        vertexIndex[x * 6 + y * (numX - 1) * 6] = x + y * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 1] = x + 1 + (y + 1) * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 2] = x + (y + 1) * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 3] = x + y * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 4] = x + 1 + y * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 5] = x + 1 + (y + 1) * numX;
                    }
                    else
                    {
                        // Odd columns split along the other diagonal, from (x + 1, y) to (x, y +
                        // 1), so neighbouring cells mirror each other. Both splits keep the
                        // winding that recalculateNormals turns into upward normals.
                        vertexIndex[x * 6 + y * (numX - 1) * 6] = x + y * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 1] = x + 1 + y * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 2] = x + (y + 1) * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 3] = x + 1 + y * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 4] = x + 1 + (y + 1) * numX;
                        vertexIndex[x * 6 + y * (numX - 1) * 6 + 5] = x + (y + 1) * numX;
                    }
                }
            }

        }

        /// <summary>
        /// Two passes over the same cells: the first counts the cells inside the circle so the
        /// index array can be sized exactly, and the second fills it.
        /// </summary>
        void indexCircle(int numX, int numY)
        {
            
            int counter = 0;
            // The radius comes from numX alone and the centre sits at (radius - 1, radius - 1) in
            // grid units, so the circle is sized for a square grid.
            int maximumRadius = numX / 2;
            float floatRadius = (float)maximumRadius - 1;
            float squaredRadius = (float)Math.Pow(maximumRadius, 2);


            // Find out how many triangles to draw
            for (int y = 0; y < numY - 1; y++)
            {
                for (int x = 0; x < numX - 1; x++)
                {
                    // Only each cell's corner at (x, y) is tested, strictly inside. With numX 8
                    // the radius is 4, the centre is (3, 3) and the limit is 16: cell (0, 0) gives
                    // 9 + 9 = 18 and is left out, while cell (0, 3) gives 9 + 0 = 9 and is kept.
                    if ((Math.Pow(Math.Abs(floatRadius - x), 2) + Math.Pow(Math.Abs(floatRadius - y), 2)) < squaredRadius)
                    {
                        counter++;
                    }
                }
            }

            vertexIndex = new int[counter * 6];

            int index = 0;
            for (int y = 0; y < numY - 1; y++)
            {
                for (int x = 0; x < numX - 1; x++)
                {
                    // This test must match the counting pass exactly, or index would run past the
                    // end of the array or leave slots unfilled.
                    if ((Math.Pow(Math.Abs(floatRadius - x), 2) + Math.Pow(Math.Abs(floatRadius - y), 2)) < squaredRadius)
                    {
                        if (x % 2 == 0)
                        {
                            vertexIndex[index] = x + y * numX;
                            vertexIndex[index + 1] = x + 1 + (y + 1) * numX;
                            vertexIndex[index + 2] = x + (y + 1) * numX;
                            vertexIndex[index + 3] = x + y * numX;
                            vertexIndex[index + 4] = x + 1 + y * numX;
                            vertexIndex[index + 5] = x + 1 + (y + 1) * numX;
                        }
                        else
                        {
                            vertexIndex[index] = x + y * numX;
                            vertexIndex[index + 1] = x + 1 + y * numX;
                            vertexIndex[index + 2] = x + (y + 1) * numX;
                            vertexIndex[index + 3] = x + 1 + y * numX;
                            vertexIndex[index + 4] = x + 1 + (y + 1) * numX;
                            vertexIndex[index + 5] = x + (y + 1) * numX;
                        }

                        index += 6;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same circle test as indexCircle, and also tracks where each row's run of cells
        /// starts and ends so the step between rows of different width can be filled.
        /// </summary>
        void indexSmoothCircle(int numX, int numY)
        {

            int counter = 0;
            int maximumRadius = numX / 2;
            float floatRadius = (float)maximumRadius - 1;
            float squaredRadius = (float)Math.Pow(maximumRadius, 2);

            int rowLength = 0;
            int previousRowLength = 0;
            


            int rowStart = 0;
            int rowEnd = 0;
            int previousRowStart = 0;
            int previousRowEnd = 0;

            // Find out how many triangles to draw
            for (int y = 0; y < numY - 1; y++)
            {
                for (int x = 0; x < numX - 1; x++)
                {
                    if ((Math.Pow(Math.Abs(floatRadius - x), 2) + Math.Pow(Math.Abs(floatRadius - y), 2)) < squaredRadius)
                    {
                        counter++;
                        rowLength++;
                    }
                }
                // One extra six-index slot is reserved for each row whose cell count differs from
                // the row before. The count starts at 0, so a first row with any cells also
                // reserves one.
                if (previousRowLength != rowLength)
                {
                    counter++;
                }

                previousRowLength = rowLength;
                rowLength = 0;
            }

            rowLength = 0;
            previousRowLength = 0;
            rowStart = 0;
            rowEnd = 0;
            previousRowStart = 0;
            previousRowEnd = 0;

            // The counters are reset above because the filling pass uses them again from scratch.
            vertexIndex = new int[counter * 6];

            int index = 0;
            for (int y = 0; y < numY - 1; y++)
            {
                for (int x = 0; x < numX - 1; x++)
                {
                    if ((Math.Pow(Math.Abs(floatRadius - x), 2) + Math.Pow(Math.Abs(floatRadius - y), 2)) < squaredRadius)
                    {
                        if (x % 2 == 0)
                        {
                            vertexIndex[index] = x + y * numX;
                            vertexIndex[index + 1] = x + 1 + (y + 1) * numX;
                            vertexIndex[index + 2] = x + (y + 1) * numX;
                            vertexIndex[index + 3] = x + y * numX;
                            vertexIndex[index + 4] = x + 1 + y * numX;
                            vertexIndex[index + 5] = x + 1 + (y + 1) * numX;
                        }
                        else
                        {
                            vertexIndex[index] = x + y * numX;
                            vertexIndex[index + 1] = x + 1 + y * numX;
                            vertexIndex[index + 2] = x + (y + 1) * numX;
                            vertexIndex[index + 3] = x + 1 + y * numX;
                            vertexIndex[index + 4] = x + 1 + (y + 1) * numX;
                            vertexIndex[index + 5] = x + (y + 1) * numX;
                        }

                        index += 6;

                        rowLength++;
                        // rowStart holds the column of the first kept cell in this row. rowEnd
                        // holds the vertex column just past the last kept cell.
                        if (rowStart == 0)
                        {
                            rowStart = x;
                        }
                        rowEnd = x+1;                        

                    }
                    
                }
                // On the first row, just a straight skip to the next row
                if (previousRowLength != rowLength && y != 0)
                {
                    // Check were on the lower half or upper half of triangles
                    if (y > 0.5*(numX-1))
                    {
                        // Past the middle row the rows shrink going down, so this row is the
                        // narrower one. A half-cell triangle is added in the cell just left of
                        // rowStart and one just right of rowEnd, each spanning vertex rows y and y
                        // + 1, turning the step into a diagonal.
                        vertexIndex[index] = rowStart - 1 + y * numX;
                        vertexIndex[index + 1] = rowStart + y * numX;
                        vertexIndex[index + 2] = rowStart + (y + 1) * numX;

                        vertexIndex[index + 3] = rowEnd + y * numX;
                        vertexIndex[index + 4] = rowEnd + 1 + y * numX;
                        vertexIndex[index + 5] = rowEnd + (y+1) * numX;
                    }
                    else
                    {
                        // In the upper half the rows grow going down, so the previous row is the
                        // narrower one. The two half-cell triangles go just outside its ends and
                        // span vertex rows y - 1 and y.
                        vertexIndex[index] = previousRowStart - 1 + y * numX;
                        vertexIndex[index + 1] = previousRowStart + (y - 1) * numX;
                        vertexIndex[index + 2] = previousRowStart + y * numX;

                        vertexIndex[index + 3] = previousRowEnd + (y - 1) * numX;
                        vertexIndex[index + 4] = previousRowEnd + 1 + y * numX;
                        vertexIndex[index + 5] = previousRowEnd + y * numX;
                    }
                    // The filler pair takes one of the slots reserved in the counting pass.
                    index += 6;
                }

                // The current row's extent is kept as the previous row for the next iteration, and
                // the counters are cleared for it.
                previousRowStart = rowStart;
                previousRowEnd = rowEnd;
                previousRowLength = rowLength;
                rowLength = 0;
                rowStart = 0;
                rowEnd = 0;
            }
        }
            

        // Sets the surface normals. Normals are perpendicular to the surface plane
        void recalculateNormals()
        {
            // Each triangle's face normal is added to all three of its vertices, so shared
            // vertices end up with a blend weighted by triangle area. Normals are not cleared
            // first, so the new sums are added to the normals already stored, and vertices in no
            // triangle keep the normal they already had.
            for (int index = 0; index < vertexIndex.Length / 3; index++)
            {
                int v1 = vertexIndex[index * 3 + 0];
                int v2 = vertexIndex[index * 3 + 1];
                int v3 = vertexIndex[index * 3 + 2];

                Vector3 recalc1 = vertices[v1].Position - vertices[v3].Position;
                Vector3 recalc2 = vertices[v1].Position - vertices[v2].Position;

                // For a flat even-column triangle with spacing 3, v1 - v3 is (0, 0, -3) and v1 -
                // v2 is (-3, 0, -3), whose cross product is (0, 9, 0), pointing up.
                Vector3 normal = Vector3.Cross(recalc1, recalc2);

                vertices[v1].Normal += normal;
                vertices[v2].Normal += normal;
                vertices[v3].Normal += normal;
            }

            // Normalizing after all sums are in turns each blended normal back into unit length.
            for (int index = 0; index < vertices.Length; index++)
            {
                vertices[index].Normal.Normalize();
            }
        }

        // Draws the surface with a coloured reflection, without shadow maps
        public void drawSurface(GraphicsDevice graphics, Matrix viewMatrix, Matrix projectionMatrix, Vector3 lightDirection, Effect effect, Texture2D reflectionTexture, Vector3 cameraPosition, Matrix reflectionMatrix, float colourSaturation, Vector4 colour)
        {
            // Unlike the two methods below, this one uses the "ReflectTexturedColored" technique
            // with no shadow map, and it binds the reflection image to xTexture rather than
            // xReflectionMap.
            effect.CurrentTechnique = effect.Techniques["ReflectTexturedColored"];
            effect.Parameters["xReflectColor"].SetValue(colour);
            effect.Parameters["xReflectColourSaturation"].SetValue(colourSaturation);
            effect.Parameters["xReflectionView"].SetValue(reflectionMatrix);
            effect.Parameters["xView"].SetValue(viewMatrix);
            effect.Parameters["xProjection"].SetValue(projectionMatrix);
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xEnableLighting"].SetValue(true);
            effect.Parameters["xLightDirection"].SetValue(lightDirection);
            // Only this technique gets xRLightDirection, and it is fixed here rather than taken
            // from the arguments.
            effect.Parameters["xRLightDirection"].SetValue(new Vector3(1f, -1.0f, -0.1f));
            effect.Parameters["xTexture"].SetValue(reflectionTexture);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                
                pass.Apply();

                // vertexIndex.Length / 3 is the triangle count, so the shape chosen in the
                // constructor decides how much of the grid is drawn.
                graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, vertexIndex, 0, vertexIndex.Length / 3, VertexPositionNormalTexture.VertexDeclaration);
            }
        }


        // Always uses shadow maps
        public void drawSurfaceReflectionShadows(GraphicsDevice graphics, Matrix viewMatrix, Matrix projectionMatrix, Vector3 lightDirection, Effect effect, Texture2D reflectionTexture, Vector3 cameraPosition, Matrix reflectionMatrix, float colourSaturation, Vector4 colour, Texture2D shadowMap, Vector3 lightPosition, Matrix lightsViewProjection, float ambient)
        {
            // The same "LiquidShader" technique as drawSurfaceReflectionRefractionShadows, with
            // refraction turned off and no refraction map bound.
            effect.CurrentTechnique = effect.Techniques["LiquidShader"];
            effect.Parameters["xReflectColor"].SetValue(colour);
            effect.Parameters["xReflectColourSaturation"].SetValue(colourSaturation);
            effect.Parameters["xReflectionView"].SetValue(reflectionMatrix);
            effect.Parameters["xView"].SetValue(viewMatrix);
            effect.Parameters["xProjection"].SetValue(projectionMatrix);
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xEnableLighting"].SetValue(true);
            effect.Parameters["xLightDirection"].SetValue(lightDirection);
            effect.Parameters["xReflectionMap"].SetValue(reflectionTexture);

            effect.Parameters["xShadowMap"].SetValue(shadowMap);
            effect.Parameters["xUseRefraction"].SetValue(false);
            effect.Parameters["xSMapLightsViewProjection"].SetValue(lightsViewProjection);
            effect.Parameters["xCamPos"].SetValue(cameraPosition);
            effect.Parameters["xLightPos"].SetValue(lightPosition);
            effect.Parameters["xAmbient"].SetValue(ambient);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {

                pass.Apply();

                graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, vertexIndex, 0, vertexIndex.Length / 3, VertexPositionNormalTexture.VertexDeclaration);
            }
        }


        // Always uses shadow maps
        public void drawSurfaceReflectionRefractionShadows(GraphicsDevice graphics, Matrix viewMatrix, Matrix projectionMatrix, Vector3 lightDirection, Effect effect, Texture2D reflectionTexture, Vector3 cameraPosition, Matrix reflectionMatrix, float colourSaturation, Vector4 colour, Texture2D refractionMap, Texture2D shadowMap, Vector3 lightPosition, Matrix lightsViewProjection, float ambient)
        {
            // Identical to drawSurfaceReflectionShadows apart from binding refractionMap and
            // setting xUseRefraction to true.
            effect.CurrentTechnique = effect.Techniques["LiquidShader"];
            effect.Parameters["xReflectColor"].SetValue(colour);
            effect.Parameters["xReflectColourSaturation"].SetValue(colourSaturation);
            effect.Parameters["xReflectionView"].SetValue(reflectionMatrix);
            effect.Parameters["xView"].SetValue(viewMatrix);
            effect.Parameters["xProjection"].SetValue(projectionMatrix);
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xEnableLighting"].SetValue(true);
            effect.Parameters["xLightDirection"].SetValue(lightDirection);
            effect.Parameters["xReflectionMap"].SetValue(reflectionTexture);

            effect.Parameters["xRefractionMap"].SetValue(refractionMap);

            effect.Parameters["xShadowMap"].SetValue(shadowMap);
            effect.Parameters["xUseRefraction"].SetValue(true);
            effect.Parameters["xSMapLightsViewProjection"].SetValue(lightsViewProjection);
            effect.Parameters["xCamPos"].SetValue(cameraPosition);
            effect.Parameters["xLightPos"].SetValue(lightPosition);
            effect.Parameters["xAmbient"].SetValue(ambient);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {

                pass.Apply();

                graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, vertexIndex, 0, vertexIndex.Length / 3, VertexPositionNormalTexture.VertexDeclaration);
            }
        }

        // Updates the position of each part of the surface to simulate waves
        public void animateSurfaceHeights(ref float[][] newHeights)
        {
            // newHeights is indexed [x][y], column first, and must cover at least numX by numY
            // entries.
            for (int y = 0; y < numY; y++)
            {
                for (int x = 0; x < numX; x++)
                {
                    // Only the height changes; X, Z and the texture coordinates stay where
                    // createSurfaceMesh put them.
                    vertices[x + y * numX].Position.Y = newHeights[x][y];
                }
            }
            // Normals must be rebuilt after every height change, or lighting would still show the
            // earlier shape.
            recalculateNormals();
        }

    }
}
