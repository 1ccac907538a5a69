// Stand-in for MonoGame's effect compiler, which needs Wine and a Windows DLL to compile HLSL on
// Linux: it builds a MonoGame OpenGL effect (the MGFX format that MonoGame's Effect reads) from
// plain GLSL. The source is imported as text by EffectImporter and holds these lines:
//   param <name> <float|float2|float3|float4|float4x4|float4x4[N]|bool|texture> [initial values]
//   vertex <shader name> <names of the params it reads>   followed by its GLSL
//   pixel <shader name> <names of the params it reads>    followed by its GLSL
//   technique <name> <vertex shader name> <pixel shader name>
// In the GLSL each param it reads is a macro of the same name (a texture is a sampler2D, an
// array of matrices is a macro taking the index), vertex inputs are attributes named
// a_<VertexElementUsage><usage index> (a_Position0, a_TextureCoordinate0), and a vertex shader
// ends with POSITION_FIXUP, which turns its gl_Position from Direct3D's conventions to OpenGL's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace ContentPipeline
{
    [ContentProcessor(DisplayName = "GLSL Effect - stand-in")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        class Param
        {
            public string name;
            public string type;
            public int arrayLength;
            public int registers;
            public List<float> initial = new List<float>();
        }

        class ShaderSource
        {
            public bool isVertex;
            public string name;
            public List<string> uses = new List<string>();
            public StringBuilder code = new StringBuilder();
        }

        // one vec4 uniform array per shader, holding every value param the shader reads
        class ConstantBuffer
        {
            public string name;
            public int size;
            public List<int> parameters = new List<int>();
            public List<int> offsets = new List<int>();
        }

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            List<Param> parameters = new List<Param>();
            List<ShaderSource> shaders = new List<ShaderSource>();
            List<string[]> techniques = new List<string[]>();
            ShaderSource current = null;

            foreach (string rawLine in input.EffectCode.Replace("\r", "").Split('\n'))
            {
                string[] words = rawLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string first = words.Length > 0 ? words[0] : "";
                if (first == "param")
                {
                    Param param = new Param { name = words[1], type = words[2] };
                    Match array = Regex.Match(param.type, @"^float4x4\[(\d+)\]$");
                    if (array.Success)
                    {
                        param.arrayLength = int.Parse(array.Groups[1].Value);
                        param.type = "float4x4";
                    }
                    for (int i = 3; i < words.Length; i++)
                    {
                        param.initial.Add(float.Parse(words[i], CultureInfo.InvariantCulture));
                    }
                    param.registers = param.type == "texture" ? 0 : param.type == "float4x4" ? 4 * Math.Max(1, param.arrayLength) : 1;
                    parameters.Add(param);
                    current = null;
                }
                else if (first == "vertex" || first == "pixel")
                {
                    current = new ShaderSource { isVertex = first == "vertex", name = words[1] };
                    for (int i = 2; i < words.Length; i++)
                    {
                        current.uses.Add(words[i]);
                    }
                    shaders.Add(current);
                }
                else if (first == "technique")
                {
                    techniques.Add(words);
                    current = null;
                }
                else if (current != null)
                {
                    current.code.Append(rawLine).Append('\n');
                }
            }

            List<ConstantBuffer> buffers = new List<ConstantBuffer>();
            List<int> shaderBuffer = new List<int>();
            List<string> shaderCode = new List<string>();
            foreach (ShaderSource shader in shaders)
            {
                ConstantBuffer buffer = new ConstantBuffer { name = (shader.isVertex ? "vs" : "ps") + "_uniforms_vec4" };
                StringBuilder header = new StringBuilder();
                int register = 0;
                foreach (string use in shader.uses)
                {
                    int index = parameters.FindIndex(p => p.name == use);
                    if (index < 0)
                    {
                        throw new InvalidContentException("Shader " + shader.name + " reads unknown param " + use);
                    }
                    Param param = parameters[index];
                    if (param.type == "texture")
                    {
                        header.Append("uniform sampler2D ").Append(param.name).Append(";\n");
                        continue;
                    }
                    buffer.parameters.Add(index);
                    buffer.offsets.Add(register * 16);
                    string r = buffer.name + "[" + register + "]";
                    switch (param.type)
                    {
                        case "float": header.AppendFormat("#define {0} {1}.x\n", param.name, r); break;
                        case "float2": header.AppendFormat("#define {0} {1}.xy\n", param.name, r); break;
                        case "float3": header.AppendFormat("#define {0} {1}.xyz\n", param.name, r); break;
                        case "float4": header.AppendFormat("#define {0} {1}\n", param.name, r); break;
                        case "bool": header.AppendFormat("#define {0} ({1}.x > 0.5)\n", param.name, r); break;
                        case "float4x4":
                            // MonoGame stores a matrix as its four columns, so a row vector
                            // times mat4(columns) gives XNA's vector * matrix.
                            if (param.arrayLength > 0)
                            {
                                header.AppendFormat("#define {0}(i) mat4({1}[{2}+4*(i)], {1}[{2}+4*(i)+1], {1}[{2}+4*(i)+2], {1}[{2}+4*(i)+3])\n", param.name, buffer.name, register);
                            }
                            else
                            {
                                header.AppendFormat("#define {0} mat4({1}[{2}], {1}[{3}], {1}[{4}], {1}[{5}])\n", param.name, buffer.name, register, register + 1, register + 2, register + 3);
                            }
                            break;
                        default: throw new InvalidContentException("Unknown param type " + param.type);
                    }
                    register += param.registers;
                }
                string code = "";
                if (register > 0)
                {
                    buffer.size = register * 16;
                    code += "uniform vec4 " + buffer.name + "[" + register + "];\n";
                    shaderBuffer.Add(buffers.Count);
                    buffers.Add(buffer);
                }
                else
                {
                    shaderBuffer.Add(-1);
                }
                if (shader.isVertex)
                {
                    code += "uniform vec4 posFixup;\n#define POSITION_FIXUP gl_Position.y = gl_Position.y * posFixup.y; gl_Position.xy += posFixup.zw * gl_Position.ww; gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n";
                }
                shaderCode.Add(code + header + shader.code);
            }

            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body);

            writer.Write(buffers.Count);
            foreach (ConstantBuffer buffer in buffers)
            {
                writer.Write(buffer.name);
                writer.Write((short)buffer.size);
                writer.Write(buffer.parameters.Count);
                for (int i = 0; i < buffer.parameters.Count; i++)
                {
                    writer.Write(buffer.parameters[i]);
                    writer.Write((ushort)buffer.offsets[i]);
                }
            }

            writer.Write(shaders.Count);
            for (int s = 0; s < shaders.Count; s++)
            {
                ShaderSource shader = shaders[s];
                writer.Write(shader.isVertex);
                writer.Write(input.Identity.SourceFilename);
                writer.Write(shader.name);
                byte[] code = Encoding.ASCII.GetBytes(shaderCode[s]);
                writer.Write(code.Length);
                writer.Write(code);

                List<int> samplers = new List<int>();
                foreach (string use in shader.uses)
                {
                    int index = parameters.FindIndex(p => p.name == use);
                    if (parameters[index].type == "texture")
                    {
                        samplers.Add(index);
                    }
                }
                writer.Write((byte)samplers.Count);
                for (int i = 0; i < samplers.Count; i++)
                {
                    writer.Write((byte)0);        // a 2D sampler
                    writer.Write((byte)i);        // texture slot
                    writer.Write((byte)i);        // sampler slot
                    // Each sampler is written without a state of its own, so filtering and
                    // addressing stay whatever the device has set. MonoGame's processor writes the
                    // sampler states that an .fx file declares.
                    writer.Write(false);          // no sampler state of its own
                    writer.Write(parameters[samplers[i]].name);
                    writer.Write((byte)samplers[i]);
                }

                if (shaderBuffer[s] >= 0)
                {
                    writer.Write((byte)1);
                    writer.Write((byte)shaderBuffer[s]);
                }
                else
                {
                    writer.Write((byte)0);
                }

                MatchCollection attributes = Regex.Matches(shaderCode[s], @"attribute\s+\w+\s+(a_([A-Za-z]+)(\d+))\s*;");
                writer.Write((byte)attributes.Count);
                foreach (Match attribute in attributes)
                {
                    writer.Write(attribute.Groups[1].Value);
                    writer.Write((byte)(VertexElementUsage)Enum.Parse(typeof(VertexElementUsage), attribute.Groups[2].Value));
                    writer.Write((byte)int.Parse(attribute.Groups[3].Value));
                    writer.Write((short)0);
                }
            }

            writer.Write(parameters.Count);
            foreach (Param param in parameters)
            {
                writeParam(writer, param, param.name, param.arrayLength);
            }

            writer.Write(techniques.Count);
            foreach (string[] technique in techniques)
            {
                // Each technique gets exactly one pass, P0, with no annotations and no blend,
                // depth or rasterizer state of its own. MonoGame's own effect processor instead
                // writes every pass an .fx technique declares, along with the render states those
                // passes set.
                writer.Write(technique[1]);
                writer.Write(0);                  // annotations
                writer.Write(1);                  // one pass
                writer.Write("P0");
                writer.Write(0);
                writer.Write(shaders.FindIndex(s => s.isVertex && s.name == technique[2]));
                writer.Write(shaders.FindIndex(s => !s.isVertex && s.name == technique[3]));
                writer.Write(false);              // blend, depth and rasterizer states stay the device's
                writer.Write(false);
                writer.Write(false);
            }

            byte[] signature = Encoding.ASCII.GetBytes("MGFX");
            writer.Write(signature);
            writer.Flush();

            MemoryStream effect = new MemoryStream();
            BinaryWriter effectWriter = new BinaryWriter(effect);
            effectWriter.Write(signature);
            effectWriter.Write((byte)11);         // the MGFX version of MonoGame 3.8.6
            effectWriter.Write((byte)0);          // the OpenGL profile
            effectWriter.Write(BitConverter.ToInt32(MD5.HashData(body.ToArray()), 0));
            effectWriter.Write(body.ToArray());
            effectWriter.Flush();
            return new CompiledEffectContent(effect.ToArray());
        }

        // class, type, name, semantic, annotations, rows, columns, elements, members, then the
        // initial values of a plain value
        private static void writeParam(BinaryWriter writer, Param param, string name, int arrayLength)
        {
            bool texture = param.type == "texture";
            bool matrix = param.type == "float4x4";
            int columns = param.type == "float2" ? 2 : param.type == "float3" ? 3 : param.type == "float4" || matrix ? 4 : texture ? 0 : 1;
            int rows = matrix ? 4 : texture ? 0 : 1;
            writer.Write((byte)(texture ? EffectParameterClass.Object : matrix ? EffectParameterClass.Matrix : columns > 1 ? EffectParameterClass.Vector : EffectParameterClass.Scalar));
            writer.Write((byte)(texture ? EffectParameterType.Texture2D : param.type == "bool" ? EffectParameterType.Bool : EffectParameterType.Single));
            writer.Write(name);
            // The semantic is always empty and no annotations follow, whereas MonoGame's processor
            // keeps the semantic and annotations given in the HLSL source.
            writer.Write("");
            writer.Write(0);
            writer.Write((byte)rows);
            writer.Write((byte)columns);
            writer.Write(arrayLength);
            for (int i = 0; i < arrayLength; i++)
            {
                writeParam(writer, param, "", 0);
            }
            writer.Write(0);
            if (arrayLength == 0 && !texture)
            {
                for (int i = 0; i < rows * columns; i++)
                {
                    writer.Write(i < param.initial.Count ? param.initial[i] : 0.0f);
                }
            }
        }
    }
}
