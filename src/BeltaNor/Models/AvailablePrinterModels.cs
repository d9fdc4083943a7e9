/*
 * Plain data classes that PrinterProps.GetTPProps fills and MakeJSON serializes; every member is a
 * public field, which is why MakeJSON sets IncludeFields. TPPrinterProperties groups the lists
 * with Color, Capabilities and TPDM, and PaperDetails is what ParsePaperDetails returns.
 */
using System;
using System.ComponentModel;

namespace BeltaNor.Models
{
    public class Color
    {
        public int DmColor;
        public string NumColors;
    }
    public class Capabilities
    {
        public uint OptionsExCaps;
        public uint OptionsFax;
        public uint PunchCaps;
        public uint StapleCaps;
        public uint BindCaps;
        public uint BindGutterMin;
        public uint BindGutterMax;
        public uint NUpPossibilities;
        public uint NUpDirection;
    }
    /// <summary>
    /// Each field starts at UInt32.MaxValue, which marks a value not flagged in dwFields.
    /// GetTPProps overwrites only the flagged ones, so the rest reach the JSON as MaxValue.
    /// </summary>
    public class TPDM
    {
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 STAPLING_dwSheetCapacity = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 uPunching = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 STAPLING_uDocStaple = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 STAPLING_uAngle = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 BINDING_uDocumentBinding = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 BINDING_dwBindingGutter = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 NUP_uSheetsPerPage = UInt32.MaxValue;
        [DefaultValue(UInt32.MaxValue)]
        public UInt32 NUP_uPresentationDirection = UInt32.MaxValue;
    }
    public class TPPrinterProperties
    {
        public uint AdditionalOptions;
        /// <summary>
        /// Holds the low four bits of the options value GetTPProps receives, while
        /// AdditionalOptions holds the whole value.
        /// </summary>
        public uint Duplex;
        public string[] Papers;
        public string[] Trays;
        public string[] Resolutions;
        public Color color;
        public Capabilities caps;
        public TPDM tpDm;
    }
    public class PaperDetails
    {
        public int Id;
        public int XRes;
        public int YRes;
        public string Name;
    }
}
