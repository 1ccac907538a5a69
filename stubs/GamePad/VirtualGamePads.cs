// Stand-in for the Xbox 360 pads, which these machines lack: when MOTST_PAD_STANDIN is 1 it
// attaches four SDL virtual game controllers to the SDL that MonoGame runs, so GamePad.GetState
// reads them as pads One to Four. The keyboard drives one pad at a time (F1-F4 pick it; the keys
// are in the README), tests drive them through the methods below, and the rumble the game sets
// with GamePad.SetVibration is kept per pad in Rumble and printed when it changes.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GamePadStandIn
{
    public static unsafe class VirtualGamePads
    {
        const string sdl = "libSDL2-2.0.so.0";
        const int keyDown = 0x300, keyUp = 0x301;
        const int buttonCount = 21, axisCount = 6;

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendorId, productId, padding;
            public uint buttonMask, axisMask;
            public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLed, sendEffect;
        }

        [DllImport(sdl)] static extern void SDL_AddEventWatch(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, int> filter, IntPtr userdata);
        [DllImport(sdl)] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        static readonly IntPtr[] joysticks = new IntPtr[4];
        static bool attached;
        static int keyboardPad;
        // the W, A, S and D keys held, for the pad the keyboard drives
        static bool stickUp, stickLeft, stickDown, stickRight;

        // what the game last set with GamePad.SetVibration, per pad: left (low) and right (high) motor
        public static readonly Vector2[] Rumble = new Vector2[4];

        [ModuleInitializer]
        internal static void Initialise()
        {
            if (Environment.GetEnvironmentVariable("MOTST_PAD_STANDIN") == "1")
            {
                SDL_AddEventWatch(&onEvent, IntPtr.Zero);
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        static int onEvent(IntPtr userdata, IntPtr sdlEvent)
        {
            if (!attached)
            {
                // MonoGame's SDL is up by the first event, so the pads can join it.
                attached = true;
                for (int i = 0; i < 4; i++)
                {
                    VirtualJoystickDesc desc = new VirtualJoystickDesc();
                    desc.version = 1;
                    desc.type = 1;                // a game controller, mapped button for button
                    desc.naxes = axisCount;
                    desc.nbuttons = buttonCount;
                    desc.vendorId = 0x045e;
                    desc.productId = 0x028e;
                    desc.name = Marshal.StringToHGlobalAnsi("Virtual Xbox 360 pad " + (i + 1));
                    desc.userdata = (IntPtr)i;
                    desc.rumble = (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, ushort, ushort, int>)&onRumble;
                    joysticks[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref desc));
                    // a new virtual axis reads 0, which is a half-pulled trigger
                    SetTrigger((PlayerIndex)i, true, 0);
                    SetTrigger((PlayerIndex)i, false, 0);
                }
            }
            int type = *(int*)sdlEvent;
            // a key's state and repeat flag are at bytes 12 and 13, its scancode at 16
            if ((type == keyDown || type == keyUp) && ((byte*)sdlEvent)[13] == 0)
            {
                onKey(*(int*)((byte*)sdlEvent + 16), type == keyDown);
            }
            return 1;
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        static int onRumble(IntPtr userdata, ushort low, ushort high)
        {
            int pad = (int)userdata;
            Vector2 rumble = new Vector2(low / 65535f, high / 65535f);
            if (rumble != Rumble[pad])
            {
                Rumble[pad] = rumble;
                Console.WriteLine("pad {0} rumble {1:0.00} {2:0.00}", pad + 1, rumble.X, rumble.Y);
            }
            return 0;
        }

        static void onKey(int scancode, bool down)
        {
            PlayerIndex pad = (PlayerIndex)keyboardPad;
            switch (scancode)
            {
                case 58: case 59: case 60: case 61: if (down) { keyboardPad = scancode - 58; } break;   // F1-F4
                case 40: SetButton(pad, Buttons.Start, down); break;           // Return
                case 42: SetButton(pad, Buttons.Back, down); break;            // Backspace
                case 44: SetButton(pad, Buttons.A, down); break;               // Space
                case 5: SetButton(pad, Buttons.B, down); break;                // B
                case 27: SetButton(pad, Buttons.X, down); break;               // X
                case 28: SetButton(pad, Buttons.Y, down); break;               // Y
                case 29: SetButton(pad, Buttons.LeftShoulder, down); break;    // Z
                case 6: SetButton(pad, Buttons.RightShoulder, down); break;    // C
                case 82: SetButton(pad, Buttons.DPadUp, down); break;          // arrows
                case 81: SetButton(pad, Buttons.DPadDown, down); break;
                case 80: SetButton(pad, Buttons.DPadLeft, down); break;
                case 79: SetButton(pad, Buttons.DPadRight, down); break;
                case 20: SetTrigger(pad, true, down ? 1 : 0); break;           // Q
                case 8: SetTrigger(pad, false, down ? 1 : 0); break;           // E
                case 26: stickUp = down; break;                                 // W A S D
                case 4: stickLeft = down; break;
                case 22: stickDown = down; break;
                case 7: stickRight = down; break;
            }
            if (scancode == 26 || scancode == 4 || scancode == 22 || scancode == 7)
            {
                SetLeftStick(pad, new Vector2((stickRight ? 1 : 0) - (stickLeft ? 1 : 0), (stickUp ? 1 : 0) - (stickDown ? 1 : 0)));
            }
        }

        public static void SetButton(PlayerIndex pad, Buttons button, bool down)
        {
            int index;
            switch (button)
            {
                case Buttons.A: index = 0; break;
                case Buttons.B: index = 1; break;
                case Buttons.X: index = 2; break;
                case Buttons.Y: index = 3; break;
                case Buttons.Back: index = 4; break;
                case Buttons.Start: index = 6; break;
                case Buttons.LeftShoulder: index = 9; break;
                case Buttons.RightShoulder: index = 10; break;
                case Buttons.DPadUp: index = 11; break;
                case Buttons.DPadDown: index = 12; break;
                case Buttons.DPadLeft: index = 13; break;
                case Buttons.DPadRight: index = 14; break;
                default: return;
            }
            SDL_JoystickSetVirtualButton(joysticks[(int)pad], index, (byte)(down ? 1 : 0));
        }

        // x right, y up, each from -1 to 1
        public static void SetLeftStick(PlayerIndex pad, Vector2 stick)
        {
            SDL_JoystickSetVirtualAxis(joysticks[(int)pad], 0, (short)(stick.X * 32767));
            SDL_JoystickSetVirtualAxis(joysticks[(int)pad], 1, (short)(-stick.Y * 32767));
        }

        // a trigger's axis runs from -32768 at rest to 32767 fully pulled
        public static void SetTrigger(PlayerIndex pad, bool left, float value)
        {
            SDL_JoystickSetVirtualAxis(joysticks[(int)pad], left ? 4 : 5, (short)(-32768 + value * 65535));
        }
    }
}
