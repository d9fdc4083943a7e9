/*
 * Parses a raw character buffer of printer properties into tray, paper, resolution, color and
 * extended-option data, and exposes it as a TPPrinterProperties object or as JSON. The constructor
 * runs Clear, records the byte length and list count, and calls Init. Init reads up to six lists
 * of zero-terminated strings, each list ending in a double zero, in a fixed order, and each list
 * starts where the previous one ended. It passes the color and option lists to SetColorInfos and
 * SetOptionsExCapabilities, which fill the capability fields, tpDevMode and its dwFields bitmask.
 * GetTPProps and MakeJSON read that shared state later, and only pass on device-mode values whose
 * bit is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using BeltaNor.Models;
using Serilog;
using static BeltaNor.DalroTo.DEVMODEDEFINES;
#pragma warning disable CS8600
#pragma warning disable CS8604
#pragma warning disable CS8625
#pragma warning disable CS8603
namespace BeltaNor.DalroTo
{
    public class PrinterProps
    {
        /// <summary>
        /// Same character that SetZeroBorder writes and that the paper parsers search for; keep them
        /// in step.
        /// </summary>
        public const short PAPERS_SEPERATOR = 0x00b6; /* = unicode: '¶' */
        /// <summary>
        /// These bound the dmColor values that SetColorInfos accepts; anything outside 0 to 2 falls
        /// back to COLOR_UNDEFINED.
        /// </summary>
        public const short COLOR_UNDEFINED = 0;
        public const short COLOR_MONOCHROME = 1;
        public const short COLOR_COLOR = 2;

        /// <summary>
        /// SetOptionsExCapabilities matches these IDs against the hexadecimal number before the
        /// comma in each option entry, and the trailing comments give each ID in decimal.
        /// STAPLE_MAX_ID and the DEFAULT and ANGLE IDs write into tpDevMode and set a dwFields bit;
        /// the other IDs fill the m_dw capability fields.
        /// </summary>
        public const uint OPTION_EX_CAPS_ID = 0x12;   /*     18 */
        public const uint PUNCH_CAPS_ID = 0x22;   /*     34 */
        public const uint PUNCH_DEFAULT_ID = 0x10;   /*     16 */

        public const uint STAPLE_CAPS_ID = 0x32;   /*     50 */
        public const uint STAPLE_DEFAULT_ID = 0x20;   /*     32 */
        public const uint STAPLE_MAX_ID = 0x42;   /*     66 */
        public const uint STAPLE_ANGLE_ID = 0x11;   /*     17 */

        public const uint BIND_CAPS_ID = 0x52;   /*     82 */
        public const uint BIND_DEFAULT_ID = 0x30;   /*     48 */
        public const uint BIND_GUTTER_MIN_ID = 0x62;   /*     98 */
        public const uint BIND_GUTTER_MAX_ID = 0x72;   /*    114 */
        public const uint BIND_GUTTER_DEFAULT_ID = 0x82;   /*    130 */

        public const uint NUP_POSSIBILITIES_ID = 0x92;   /*    146 */
        public const uint NUP_DEFAULT_ID = 0x40;   /*     64 */
        public const uint NUP_DIRECTION_ID = 0xA2;   /*    162 */
        public const uint NUP_DIR_DEFAULT_ID = 0x50;   /*     80 */

        //// Ex capabilities
        public const uint PROP_SIMPLEX = 1;
        /// <summary>
        /// PROP_SIMPLEX through PROP_DUPLEX_VERTICAL all lie within the 0xf mask that GetTPProps
        /// applies to build Duplex.
        /// </summary>
        public const uint PROP_DUPLEX_SIMPLEX = 2;
        public const uint PROP_DUPLEX_HORIZONTAL = 4;
        public const uint PROP_DUPLEX_VERTICAL = 8;
        /// <summary>
        /// Buffer size in bytes, at two bytes per char; InitStringArray uses it as the read limit,
        /// and Clear sets it to zero when parsing fails.
        /// </summary>
        public uint m_dwLength;
        /// <summary>
        /// Sets how many lists Init reads, in the order trays, papers, resolutions, memory, colors,
        /// options; a smaller count stops earlier in that order.
        /// </summary>
        public uint m_dwEntries;
        /// <summary>
        /// An entry in these lists may start with a '*' marking the default; SetDefault strips that
        /// marker in the array itself, so afterwards only the default fields show which entry was
        /// marked.
        /// </summary>
        public string[] m_strTrays;
        public string[] m_strPapers;
        public string[] m_strRes;
        public int m_iDmColor;
        /// <summary>
        /// Holds the second color entry as text; it stays null when the color list has fewer than
        /// two entries.
        /// </summary>
        public string m_strNumColors;
        /// <summary>
        /// ExtractDefaultSettings sets this to "" before searching, so it is "" rather than null
        /// when no tray is marked; on a fresh instance the paper and resolution defaults stay null
        /// in that case.
        /// </summary>
        public string m_strDefaultTray;
        public string m_strDefaultPaper;
        public string m_strDefaultRes;
        /// <summary>
        /// Holds the paper entries as rewritten by SetZeroBorder, which drops entries it cannot
        /// read, so index n here need not match index n in m_strPapers.
        /// </summary>
        public string[] m_strPaperDimensions;
        /// <summary>
        /// GetTPProps passes on only the members whose bit is set in dwFields; the other members
        /// keep the values Clear gave them.
        /// </summary>
        public TPRIVATEDEVMODEEX3 tpDevMode;
        /// <summary>
        /// Clear starts these at 0, except the gutter range, which starts at 1 through 65535, and
        /// NUp possibilities, which starts at 1. A matching option entry overrides each one.
        /// </summary>
        public uint m_dwOptionsExCaps;
        public uint m_dwOptionsFax;
        public uint m_dwPunchCaps;
        public uint m_dwStapleCaps;
        public uint m_dwBindCaps;
        public uint m_dwBindGutterMin;
        public uint m_dwBindGutterMax;
        public uint m_dwNUpPossibilities;
        public uint m_dwNUpDirection;

        /// <summary>
        /// Init keeps the buffer here so InitStringArray can read it by index; it holds a reference
        /// to the caller's array, not a copy.
        /// </summary>
        char[] m_szRawData;

        public PrinterProps(char[] str, int length, int entries)
        {
            // Clear must run before the length and entry count are assigned, because it zeroes
            // both, and Init depends on them.
            Clear();

            m_dwLength = (uint)length;
            m_dwEntries = (uint)entries;
            Init(str);
        }

        /// <summary>
        /// Returns true only for a buffer of exactly six lists with nothing in them. After a failed
        /// parse m_dwEntries is 0, so such a buffer is not reported as empty.
        /// </summary>
        public bool IsEmpty()
        {
            // 24 bytes is twelve chars, enough for six lists that each hold only their terminating
            // double zero; InitStringArray reads such a list as one empty string.
            return m_dwEntries == 6 && m_dwLength == 24
                && string.IsNullOrEmpty(m_strNumColors)
                && m_strTrays.All(string.IsNullOrEmpty) && m_strPapers.All(string.IsNullOrEmpty) && m_strRes.All(string.IsNullOrEmpty);
        }

        /// <summary>
        /// Uses the same entry-count thresholds as Init, so it only touches lists Init could have
        /// read. SetDefault strips the marker, so a second call finds no star: it resets the tray
        /// default to "" while the paper and resolution defaults keep their earlier values.
        /// </summary>
        public void ExtractDefaultSettings()
        {
            if (m_dwEntries >= 1)  // Trays
            {
                m_strDefaultTray = "";
                SetDefault(m_strTrays, ref m_strDefaultTray);
            }

            if (m_dwEntries >= 2)
            {
                SetDefault(m_strPapers, ref m_strDefaultPaper);
            }

            if (m_dwEntries >= 3)
            {
                SetDefault(m_strRes, ref m_strDefaultRes, true);
            }
        }

        public string MakeJSON(int printerPropertiesOptions)
        {
            // IncludeFields is required because the model classes expose public fields only, and
            // System.Text.Json skips fields by default.
            return JsonSerializer.Serialize(GetTPProps(printerPropertiesOptions), new JsonSerializerOptions { IncludeFields = true });
        }

        /// <summary>
        /// Reads the part before the first '¶' as id, x, y and name separated by commas; e.g.
        /// "7,100,200,Name¶0,0,100,200" gives Id 7, XRes 100, YRes 200, Name "Name". With no '¶',
        /// or fewer than four parts, it returns zeros and a null Name. Parts after the fourth are
        /// ignored, and a non-numeric number makes Convert.ToInt32 throw.
        /// </summary>
        public static PaperDetails ParsePaperDetails(string paper)
        {
            PaperDetails paperDetails = new PaperDetails();
            int seperatorIndex = paper.IndexOf('¶');
            if (seperatorIndex > -1)
            {
                string[] initalSplit = paper.Substring(0, seperatorIndex).Split(',');
                if (initalSplit.Length >= 4)
                {
                    paperDetails.Id = Convert.ToInt32(initalSplit[0]);
                    paperDetails.XRes = Convert.ToInt32(initalSplit[1]);
                    paperDetails.YRes = Convert.ToInt32(initalSplit[2]);
                    paperDetails.Name = initalSplit[3];
                }
            }
            return paperDetails;
        }


        public TPPrinterProperties GetTPProps(int printerPropertiesOptions)
        {
            // Duplex keeps the low four bits of the options value, e.g. 0x25 gives Duplex 5 while
            // AdditionalOptions stays 0x25. The string arrays are passed by reference, so later
            // changes to them show in the result.
            TPPrinterProperties tpProps = new TPPrinterProperties
            {
                AdditionalOptions = (uint)printerPropertiesOptions,
                Duplex = (uint)(0xf & printerPropertiesOptions),
                Papers = m_strPapers,
                Trays = m_strTrays,
                Resolutions = m_strRes,
                color = new Color
                {
                    DmColor = m_iDmColor,
                    NumColors = m_strNumColors
                },
                caps = new Capabilities
                {
                    OptionsExCaps = m_dwOptionsExCaps,
                    OptionsFax = m_dwOptionsFax,
                    PunchCaps = m_dwPunchCaps,
                    StapleCaps = m_dwStapleCaps,
                    BindCaps = m_dwBindCaps,
                    BindGutterMin = m_dwBindGutterMin,
                    BindGutterMax = m_dwBindGutterMax,
                    NUpPossibilities = m_dwNUpPossibilities,
                    NUpDirection = m_dwNUpDirection
                },
                tpDm = new TPDM()
            };

            // Each dwFields bit decides whether a device-mode value replaces the UInt32.MaxValue
            // default in TPDM. No bit is set unless SetOptionsExCapabilities saw the matching ID,
            // so a sheet capacity reaches the output only after a STAPLE_MAX_ID entry.
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_STAPLE_SHEETCAP) != 0)
            {
                tpProps.tpDm.STAPLING_dwSheetCapacity = tpDevMode.stapling.dwSheetCapacity;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_PUNCH) != 0)
            {
                tpProps.tpDm.uPunching = tpDevMode.uPunching;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_STAPLE) != 0)
            {
                tpProps.tpDm.STAPLING_uDocStaple = tpDevMode.stapling.uDocStaple;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_STAPLE_ANGLE) != 0)
            {
                tpProps.tpDm.STAPLING_uAngle = (uint)tpDevMode.stapling.uAngle;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_BINDING) != 0)
            {
                tpProps.tpDm.BINDING_uDocumentBinding = tpDevMode.binding.uDocumentBinding;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_BINDING_GUTTER) != 0)
            {
                tpProps.tpDm.BINDING_dwBindingGutter = tpDevMode.binding.dwBindingGutter;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_NUP_PAGEPERSHEET) != 0)
            {
                tpProps.tpDm.NUP_uSheetsPerPage = tpDevMode.nup.uSheetsPerPage;
            }
            if ((tpDevMode.dwFields & (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_NUP_DIRECTION) != 0)
            {
                tpProps.tpDm.NUP_uPresentationDirection = tpDevMode.nup.uPresentationDirection;
            }

            return tpProps;
        }

        /// <summary>
        /// Resets the counts, the capabilities and tpDevMode, but not the string lists, defaults,
        /// NumColors or paper dimensions, so after a failed parse those keep whatever Init had
        /// already read.
        /// </summary>
        void Clear()
        {
            m_iDmColor = 0;
            m_dwLength = 0;
            m_dwEntries = 0;
            tpDevMode = new TPRIVATEDEVMODEEX3();

            m_dwOptionsExCaps = 0;
            m_dwOptionsFax = 0;
            m_dwPunchCaps = 0;
            m_dwStapleCaps = 0;
            m_dwBindCaps = 0;
            m_dwBindGutterMin = 1;
            m_dwBindGutterMax = 65535;
            m_dwNUpPossibilities = 1;
            m_dwNUpDirection = 0;


            tpDevMode.dwPrivExDATA = TPDEVMODE_SIGNATUREEX;
            // With dwFields at 0, GetTPProps reports every device-mode value as unset until an
            // option sets its bit, so the sheet capacity below is not passed on by itself.
            tpDevMode.dwFields = 0x0;
            tpDevMode.uPunching = 0x0;
            tpDevMode.stapling.dwSheetCapacity = UInt32.MaxValue;
            tpDevMode.stapling.uDocStaple = 0x0;
            tpDevMode.stapling.uAngle = 0x0;
            tpDevMode.binding.uDocumentBinding = 0;
            tpDevMode.binding.dwBindingGutter = 0;
            tpDevMode.nup.uPresentationDirection = 0;
            tpDevMode.nup.uSheetsPerPage = 0;
            tpDevMode.dwCompressionRule_0 = 0;
            tpDevMode.dwCompressionRule_1 = 0;
            tpDevMode.dwCompressionRule_2 = 0;
            tpDevMode.dwCompressionRule_3 = 0;
            tpDevMode.dwBitmapDPIReduction = 0;
            tpDevMode.uPrintAsImage = 0;
            tpDevMode.uPunchNumHoles = 0;

        }

        /// <summary>
        /// Each list starts at the offset returned by the previous InitStringArray call, which
        /// makes the list order fixed; a negative return skips every later list.
        /// </summary>
        void Init(char[] str)
        {
            int i = 0;
            m_szRawData = str;

            if (i >= 0 && m_dwEntries >= 1)
            { // Trays
                i = InitStringArray(0, ref m_strTrays);
            }
            if (i >= 0 && m_dwEntries >= 2)
            { // Paper sizes
                i = InitStringArray(i, ref m_strPapers);
            }
            if (i >= 0 && m_dwEntries >= 3)
            { // Resolutions
                i = InitStringArray(i, ref m_strRes);
            }
            if (i >= 0 && m_dwEntries >= 4)
            { // Memory
                // The memory list is parsed only to move the offset past it, and its strings are
                // discarded.
                string[] pStr = null;
                i = InitStringArray(i, ref pStr);
            }
            if (i >= 0 && m_dwEntries >= 5)
            { // ColorsInfos  
                string[] pStr = null;
                i = InitStringArray(i, ref pStr);
                SetColorInfos(pStr);
            }
            if (i >= 0 && m_dwEntries >= 6)
            { // Options Extensive Capabilities
                string[] pStr = null;
                i = InitStringArray(i, ref pStr);
                SetOptionsExCapabilities(pStr);
            }
            // Any list that runs past m_dwLength ends parsing, and Clear then resets the numeric
            // and device-mode state.
            if (i < 0)
            {
                Log.Error($"Illegal PrinterProperties Format, lan reached while interpreting, len={m_dwLength}");
                Clear();
                return;
            }

            // Defaults and the rewritten paper entries need the paper list, hence the threshold of
            // two.
            if (m_dwEntries >= 2)
            {
                ExtractDefaultSettings();
                SetZeroBorder(m_strPapers, out m_strPaperDimensions);
            }
        }

        /// <summary>
        /// Takes the first entry starting with '*' as the default and removes that '*' from the
        /// array entry itself, so ["X","*Y"] gives default "Y" and array ["X","Y"]. Later starred
        /// entries keep their '*'.
        /// </summary>
        void SetDefault(string[] rstrAll, ref string rstrDefault, bool bDefaultIsNumber = false)
        {
            for (int i = 0; i < rstrAll.Length; i++)
            {
                string str = rstrAll[i];
                if (str.StartsWith("*"))
                {
                    rstrDefault = str.Substring(1);
                    if (bDefaultIsNumber)
                    {
                        // TryParse leaves 0 on failure, so a marked entry that is not a number
                        // yields "0", while the array entry keeps its original text such as "01".
                        int.TryParse(rstrDefault, out var iDef);
                        rstrDefault = $"{iDef}"; // convert e.g. "01" -> "1"
                    }
                    rstrAll[i] = str.Remove(0, 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads zero-terminated strings from iStart until two zeros in a row, and returns the
        /// index just past them, or -1 if the list would read beyond m_dwLength bytes. E.g. chars
        /// A,0,B,0,0 from 0 give ["A","B"] and return 5; a lone 0,0 gives one empty string and
        /// returns 2.
        /// </summary>
        int InitStringArray(int iStart, ref string[] rstrString)
        {
            List<string> strings = new List<string>();
            int iOffset = iStart;
            while (true)
            {
                // Both iOffset and iOffset+1 must lie inside the length, because a zero at iOffset
                // leads to a read at iOffset+1. With m_dwLength 10 the last allowed iOffset is 3.
                if ((iOffset + 2) * 2 > m_dwLength)
                {
                    return -1;
                }
                if (m_szRawData[iOffset] == 0)
                {
                    string str = new string(m_szRawData, iStart, iOffset - iStart);
                    strings.Add(str);
                    // iStart moves past the terminator, and the iOffset++ below then steps onto
                    // that same position, where the next string begins.
                    iStart = iOffset + 1;
                    if (m_szRawData[iOffset + 1] == 0) // '\0'
                    {
                        iOffset += 2;
                        break;
                    }
                }
                iOffset++;

            }
            rstrString = strings.ToArray();
            return iOffset;
        }

        /// <summary>
        /// Parses the first entry as dmColor and keeps it only if it is 0 to 2. An unparseable
        /// value becomes 0 through TryParse and is accepted as COLOR_UNDEFINED without a log. The
        /// second entry becomes NumColors unchanged.
        /// </summary>
        void SetColorInfos(string[] str)
        {

            if (str.Length == 0)
            {
                Log.Error("no color definition in printer properties");
                return;
            }

            if (str.Length >= 1)   // [0] = dmColor, nicht der verwendete Wert in TP
            {
                int.TryParse(str[0], out var iVal);
                if (iVal >= COLOR_UNDEFINED && iVal <= COLOR_COLOR)
                {
                    m_iDmColor = iVal;
                }
                else
                {
                    Log.Error("dmColor from Client is not within specification!");
                    m_iDmColor = COLOR_UNDEFINED;
                }
            }
            else
            {
                Log.Error("missing dmColor from Client");
                return;
            }

            // [1] NumColors
            if (str.Length >= 2)
            {
                this.m_strNumColors = str[1];
            }
            else
            {
                Log.Error("missing NUMCOLORS in printer properties");
            }
        }

        /// <summary>
        /// Each entry is "id,value" in hexadecimal, e.g. "42,A" sets the stapling sheet capacity to
        /// 10 and its dwFields bit. An entry without a comma keeps id 0 and only logs as undefined,
        /// an unparseable part becomes 0, and a later entry with the same id overwrites an earlier
        /// one.
        /// </summary>
        void SetOptionsExCapabilities(string[] str)
        {
            if (str.Length == 0)
            {
                Log.Error("No OptionsExCapabilities in printer properties.");
                return;
            }
            foreach (string option in str)
            {
                uint optionId = 0;
                uint optionValue = 0;

                int seperator = option.IndexOf(',');
                if (seperator > -1)
                {
                    uint.TryParse(option.Substring(0, seperator), NumberStyles.HexNumber, null, out optionId);
                    uint.TryParse(option.Substring(seperator + 1), NumberStyles.HexNumber, null, out optionValue);
                    Log.Information($"Option Capability to be set [{optionId}:{optionValue}]");
                }

                switch (optionId)
                {
                    case OPTION_EX_CAPS_ID:
                        m_dwOptionsExCaps = optionValue;
                        // Bit 0x2 of the extended caps sets the fax flag to 1; a later entry
                        // without that bit does not set it back to 0.
                        if ((m_dwOptionsExCaps & 0x2U) != 0)
                            m_dwOptionsFax = 1U;
                        break;
                    case PUNCH_CAPS_ID:
                        m_dwPunchCaps = optionValue;
                        break;
                    case STAPLE_CAPS_ID:
                        m_dwStapleCaps = optionValue;
                        break;
                    case STAPLE_MAX_ID:
                        tpDevMode.stapling.dwSheetCapacity = optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_STAPLE_SHEETCAP;
                        break;
                    case BIND_CAPS_ID:
                        m_dwBindCaps = optionValue;
                        break;
                    case BIND_GUTTER_MIN_ID:
                        m_dwBindGutterMin = optionValue;
                        break;
                    case BIND_GUTTER_MAX_ID:
                        m_dwBindGutterMax = optionValue;
                        break;
                    case NUP_POSSIBILITIES_ID:
                        m_dwNUpPossibilities = optionValue;
                        break;
                    case NUP_DIRECTION_ID:
                        m_dwNUpDirection = optionValue;
                        break;
                    case PUNCH_DEFAULT_ID:
                        // In the default unchecked context the (Byte) casts here and below keep
                        // only the low eight bits, so 0x1FF stores 0xFF.
                        tpDevMode.uPunching = (Byte)optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_PUNCH;
                        break;
                    case STAPLE_DEFAULT_ID:
                        tpDevMode.stapling.uDocStaple = (Byte)optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_STAPLE;
                        break;
                    case STAPLE_ANGLE_ID:
                        tpDevMode.stapling.uAngle = (short)optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_STAPLE_ANGLE;
                        break;
                    case BIND_DEFAULT_ID:
                        tpDevMode.binding.uDocumentBinding = (Byte)optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_BINDING;
                        break;
                    case BIND_GUTTER_DEFAULT_ID:
                        tpDevMode.binding.dwBindingGutter = optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_BINDING_GUTTER;
                        break;
                    case NUP_DEFAULT_ID:
                        tpDevMode.nup.uSheetsPerPage = (Byte)optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_NUP_PAGEPERSHEET;
                        break;
                    case NUP_DIR_DEFAULT_ID:
                        tpDevMode.nup.uPresentationDirection = (Byte)optionValue;
                        tpDevMode.dwFields |= (uint)TPE_EXT_DEVMOD_FIELD_MASK.TP_EDF_MASK_NUP_DIRECTION;
                        break;
                    default:
                        Log.Error($"Option Capability: [{optionId}:{optionValue}] is not defined!");
                        break;

                }
            }
            Log.Information("Available Capability fields: [{X}]", tpDevMode.dwFields);
        }

        /// <summary>
        /// Rebuilds each paper entry as its text before '¶', then '¶', then 0,0 and its two size
        /// numbers, dropping whatever followed the separator; e.g. "7,100,200,Name¶5,5,95,195"
        /// becomes "7,100,200,Name¶0,0,100,200". Entries without '¶' or with fewer than three comma
        /// parts are left out, and a non-numeric size makes Convert.ToInt32 throw.
        /// </summary>
        void SetZeroBorder(string[] rstrPapers, out string[] rstrStripped)
        {
            rstrStripped = null;
            List<string> paperList = new List<string>();
            foreach (string paper in rstrPapers)
            {
                int seperatorIndex = paper.IndexOf('¶');
                if (seperatorIndex > -1)
                {
                    string paperString = paper.Substring(0, seperatorIndex);
                    string[] initalSplit = paperString.Split(',');
                    if (initalSplit.Length >= 3)
                    {
                        string newString = $"{paperString}{(char)PAPERS_SEPERATOR}0,0,{Convert.ToInt32(initalSplit[1])},{Convert.ToInt32(initalSplit[2])}";
                        paperList.Add(newString);
                    }
                }
            }
            rstrStripped = paperList.ToArray();
        }

    }
}
