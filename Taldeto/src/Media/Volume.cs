/*
 * Keeps a master level plus left and right balance, each 0 to 100, and pushes their combination to
 * the device through Win32.SetVolume. The static constructor applies level 50 at full balance on
 * first use. Each setter checks the range, sends the new mix unless muted, and stores the value
 * only after that call returns; while muted, changes are only stored and take effect when Mute is
 * cleared, which resends m_level.
 */
using System;

using Taldeto.Native;

namespace Taldeto.Media
{
    public static class Volume
    {
        private const uint MIN_VOLUME = 0x00000000;
        private const uint MAX_VOLUME = 0xffff;

		public const int Min = 0;
        public const int Max = 100;

        private static int m_level;
        private static int m_left;
        private static int m_right;
        private static bool m_mute;

        static Volume() {
            m_level = 50;
            m_left = Max;
            m_right = Max;
            m_mute = false;

            // Refresh the currently selected volume.
            SetVolume(m_level, m_left, m_right);
        }

        public static int Level {
            get { return m_level; }
            set {
                if (value < Min || value > Max)
                    throw new ArgumentOutOfRangeException();

                if (!m_mute)
                    SetVolume(value, m_left, m_right);

                m_level = value;
            }
        }

        public static int Left {
            get { return m_left; }
            set {
                if (value < Min || value > Max)
                    throw new ArgumentOutOfRangeException();

                if (!m_mute)
                    SetVolume(m_level, value, m_right);

                m_left = value;
            }
        }

        public static int Right {
            get { return m_right; }
            set {
                if (value < Min || value > Max)
                    throw new ArgumentOutOfRangeException();

                if (!m_mute)
                    SetVolume(m_level, m_left, value);

                m_right = value;
            }
        }

        public static bool Mute {
            get { return m_mute; }
            set {
                SetVolume(value ? Min : m_level, m_left, m_right);
                m_mute = value;
            }
        }

        /// <summary>
        /// Scales a 0.0 to 1.0 fraction to 0 through 0xFFFF, truncating: 0.5 gives 32767 (0x7FFF).
        /// </summary>
        private static uint Convert(double volume) {
            if (volume < 0.0 || volume > 1.0)
                throw new ArgumentOutOfRangeException();

            return (uint) (volume * MAX_VOLUME);
        }

        /// <summary>
        /// Each channel is level times balance: level 50 with left 100 gives 0.5, so 0x7FFF; left
        /// goes in the low 16 bits and right in the high 16, making 0x7FFF7FFF at full balance.
        /// </summary>
        private static void SetVolume(int volume, int left, int right) {
            float v = (float) volume / Max;
            float l = (float) left / Max;
            float r = (float) right / Max;
            uint v0 = Convert(v * l);
            uint v1 = Convert(v * r);
            Win32.SetVolume((v0 & MAX_VOLUME) | (v1 << 16));
        }
    }
}
