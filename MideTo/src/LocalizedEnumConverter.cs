namespace MideTo
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using MideTo.Properties;

    /// <summary>
    /// Shows an enum value as its string resource "&lt;EnumTypeName&gt;_&lt;valueName&gt;", e.g.
    /// Status_reportCame; a value with no such resource is shown by its plain name.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        public LocalizedEnumConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
            {
                string name = value.ToString();
                return Resources.ResourceManager.GetString(EnumType.Name + "_" + name, culture) ?? name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
