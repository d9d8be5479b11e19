namespace UiCore.Code
{
    /// <summary>
    /// The preset a run uses: one of the three fixed presets or custom settings.
    /// </summary>
    public class Preset : ISetting
    {
        public enum Enum
        {
            Entry,
            Performance,
            Extreme,
            Custom
        }

        private Enum m_value;

        public Preset(Enum value)
        {
            m_value = value;
        }

        public Enum Enumeration()
        {
            return m_value;
        }

        public string Name()
        {
            return "Preset";
        }

        public string TextValue()
        {
            return m_value.ToString();
        }
    }
}
