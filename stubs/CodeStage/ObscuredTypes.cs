// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): an
// obscured float holds and compares a float; nothing is hidden here.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat
    {
        private readonly float m_value;

        private ObscuredFloat(float value)
        {
            m_value = value;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.m_value; }

        public override string ToString() { return m_value.ToString(); }
    }
}
