/*
 * Reads the JSON printer description at args[0], decodes its Base64, GZip-compressed capabilities
 * text into a PrinterProps object and writes a PostScript Printer Description (PPD) file to
 * args[1], returning an ErrCodes value as the exit code. Main sets up logging, decodes the input
 * and maps exceptions to codes. CreatePpdFile then walks TemplateLib.PPDFeatures in order and
 * appends one block per recognised feature, each built by an Add...2Ppd helper that fills
 * TemplateLib templates with string Replace. In most helpers the first Replace of %DEFAULT_OPTION%
 * fixes the default and later ones find nothing. SplitPaperSizeData parses paper entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BelriZo.Core.AutoConnect.Data.Retriever;
using BeltaNor.DalroTo; //TPRIVATEDEVMODEEX2, TPRIVATEDEVMODEEX3, PrinterProps
using Serilog; //Log
using Serilog.Events;
using static BeltaNor.DalroTo.DEVMODEDEFINES;

namespace PPDGen
{
    /// <summary>
    /// Holds no instance state; the two static fields below are never reassigned in this class and
    /// are shared by the builder methods.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Inches per millimetre, about 1/25.4. The paper builders compute points as round(value ×
        /// mm2Inch × 72 / 10), treating the value as tenths of a millimetre: 2100 gives 2100 ×
        /// 0.03937008 = 82.677 inches, × 72 / 10 = 595.28, rounded to 595.
        /// </summary>
        private const double mm2Inch = 0.03937008;
        /// <summary>
        /// Used only by AddInputBin2Ppd. A tray text is cut at every ',' and every '¶', so both
        /// 'id,name' and 'id¶name' give the id in element 0 and the name in element 1.
        /// </summary>
        private static char[] delimiterChars = { ',', '¶' };

        /// <summary>
        /// Expects args[0] to be the JSON input path and args[1] the PPD output path. Returns the
        /// integer of an ErrCodes member: PPDGEN_ERROR_READ_JSON for any failure while reading and
        /// decoding, PPDGEN_ERROR_EMPTY_JSON when PrinterProps reports empty, PPDGEN_ERROR_UNKNOWN
        /// for an exception during generation, and otherwise whatever CreatePpdFile returns.
        /// </summary>
        static int Main(string[] args)
        {
            // Setup Logger ...
            string home = System.Environment.OSVersion.Platform == PlatformID.Unix ||
                   System.Environment.OSVersion.Platform == PlatformID.MacOSX
                   ? Environment.GetEnvironmentVariable("HOME")
                   : Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%");

            // The log file sits under Library/Logs below the home folder. Forward slashes are used
            // whatever the platform.
            string logFile = $"{home}/Library/Logs/DalroTo/dalrotia-ppd-generator.log";

            // Events from Verbose up go to both the console and the file, except sources under
            // 'Microsoft', which start at Information. The file sink rolls monthly and keeps at
            // most six files. Settings from the fixed absolute config path are read last in this
            // chain.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .MinimumLevel.Override("Microsoft", LogEventLevel.Information)
                .Enrich.FromLogContext()
                .Enrich.WithProcessId()
                .WriteTo.Console(LogEventLevel.Verbose, "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                .WriteTo.File(logFile, LogEventLevel.Verbose, "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] [PID:{ProcessId} {file}:{line}] {Message}{NewLine}{Exception}", retainedFileCountLimit: 6, rollingInterval: RollingInterval.Month)
                .ReadFrom.AppSettings(filePath: "/Library/Application Support/DalroTo/TPAutoConnect/ezp-ppd-generator.config")
                .CreateLogger();

            PrinterJSON objJson;
            PrinterProps props;

            Log.Information(AppDomain.CurrentDomain.FriendlyName + ", " + Assembly.GetExecutingAssembly().FullName + " starting...");

            // Any exception in this block maps to PPDGEN_ERROR_READ_JSON. That includes a missing
            // args[0], an unreadable file, malformed JSON, a null capabilities string, bad Base64
            // and failed decompression.
            try
            {
                // Reading JSON file
                Log.Information("Reading JSON file \"" + args[0] + "\" ...");
                string jsonString = File.ReadAllText(args[0]);

                // Serialize the data in JSON file to PrinterJSON class.
                JsonSerializerOptions sOptions = new JsonSerializerOptions();
                sOptions.PropertyNameCaseInsensitive = true;
                // Property matching ignores case, so a JSON key 'Capabilities' or 'COUNT' still
                // fills the capabilities or count member. A JSON literal null yields a null
                // objJson, and the next statement then throws inside this try.
                objJson = JsonSerializer.Deserialize<PrinterJSON>(json: jsonString, options: sOptions);

                // Convert CABASE64 string to the PrinterProps object using PrinterProps constructor
                string capabilities = Compressed.FromCompressed(capsCompressed: Convert.FromBase64String(objJson.capabilities), decompressType: Compressed.DecompressType.GZip).ToString();
                // The decompressed text is passed as a char array together with its length times
                // two, which is its size in bytes as UTF-16 text. The count value from the JSON is
                // passed as well.
                props = new PrinterProps(capabilities.ToCharArray(), capabilities.Length * 2, objJson.count);
            }
            catch (Exception e)
            {
                Log.Fatal(exception: e, messageTemplate: "Unable to read json");
                // Log.Fatal only logs here. The process exit code is the integer value of the enum
                // member.
                return Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_READ_JSON);
            }

            Log.Information("JSON file successfully read and serialized.");

            // Reached only when both props and objJson were assigned, because every failure in the
            // first try returns.
            if (props.IsEmpty())
            {
                Log.Error($"Printer property object is empty. Error Code = {Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_EMPTY_JSON)}");
                return Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_EMPTY_JSON);
            }

            try
            {
                // This second try maps any exception from CreatePpdFile to PPDGEN_ERROR_UNKNOWN.
                // That includes a missing args[1], a non-numeric paper dimension reaching
                // Convert.ToInt32, a tray entry without a separator and a failed file write.
                return Convert.ToInt32(value: CreatePpdFile(props: props, objJson: objJson, sPpdFilePath: args[1]));
            }
            catch (Exception e)
            {
                Log.Fatal(exception: e, messageTemplate: "Failed to create PPD-file");
                return Convert.ToInt32(value: ErrorHandling.ErrCodes.PPDGEN_ERROR_UNKNOWN);
            }
        }

        /// <summary>
        /// Builds the whole PPD text in one string, then writes it in one call. Returns
        /// PPDGEN_ERROR_SUCCESS after writing. Returns PPDGEN_ERROR_PAPERSIZE_MISSING when the
        /// paper list holds a single blank entry, or PPDGEN_ERROR_MISSING_DATA when no paper size
        /// parsed; in both error cases no file is written. Exceptions from the helpers are not
        /// caught here.
        /// </summary>
        private static ErrorHandling.ErrCodes CreatePpdFile(PrinterProps props, PrinterJSON objJson, string sPpdFilePath)
        {
            Log.Information("Generating PPD file \"" + sPpdFilePath + "\"...");
            ErrorHandling.ErrCodes iErrCode = ErrorHandling.ErrCodes.PPDGEN_ERROR_SUCCESS;
            //building PPD file
            Log.Information("building PPD file header ...");
            // The header is fixed except for %COLOR_DEVICE% and %COLOR_SPACE%. Only the
            // FEATURE_PAGE_OUTPUT_COLOR branch below replaces them, by searching the whole
            // accumulated text.
            string sPpdFileContent = "*PPD-Adobe: \"4.3\"\r\n" +
                                     "*FormatVersion:\t\"4.3\"\r\n" +
                                     "*FileVersion: \"1.1\"\r\n" +
                                     "*LanguageVersion: English\r\n" +
                                     "*LanguageEncoding: ISOLatin1\r\n" +
                                     "*PCFileName: \"TPPS.PPD\"\r\n" +
                                     "*Manufacturer: \"DalroTo\"\r\n" +
                                     "*cupsVersion:   1.1\r\n" +
                                     "*cupsManualCopies: False\r\n" +
                                     "*cupsModelNumber:  2 \r\n" +
                                     "*cupsFilter: \"application/vnd.cups-pdf 0 -\"\r\n" +
                                     "*Product: \"(CUPS v1.1)\"\r\n" +
                                     "*ModelName: \"DalroTo generic postscript printer\"\r\n" +
                                     "*ShortNickName: \"TP generic postscript printer\"\r\n" +
                                     "*NickName: \"DalroTo generic postscript printer\"\r\n" +
                                     "*PSVersion: \"(2021.000) 0\"\r\n" +
                                     "*LanguageLevel:\t\"2\"\r\n" +
                                     "*ColorDevice: %COLOR_DEVICE%\r\n" +
                                     "*DefaultColorSpace: %COLOR_SPACE%\r\n" +
                                     "*FileSystem: False\r\n" +
                                     "*Throughput: \"8\"\r\n" +
                                     "*LandscapeOrientation: Any\r\n" +
                                     "*VariablePaperSize: False\r\n" +
                                     "*TTRasterizer: Type42\r\n" +
                                     "\r\n";

            Log.Information("Analyzing Capabilities list ...");
            // Blocks are appended in the order of TemplateLib.PPDFeatures, and a feature that
            // matches none of the cases adds nothing. sContent is reset for each feature.
            foreach (string sCap in TemplateLib.PPDFeatures)
            {
                string sContent = "";
                switch (sCap)
                {
                    case TemplateLib.FEATURE_PAGE_OUTPUT_COLOR:
                        Log.Information("Adding Page Output Color ...");
                        // AddColor2Ppd rewrites the whole text built so far, because the colour
                        // placeholders live in the header. AddColorMode2PPD then returns a
                        // separate ColorMode block, which is empty for an undefined colour value.
                        sPpdFileContent = AddColor2Ppd(iColor: props.m_iDmColor, sNumColors: props.m_strNumColors, sFileContent: sPpdFileContent);
                        sContent = AddColorMode2PPD(iColor: props.m_iDmColor, sNumColors: props.m_strNumColors);
                        sPpdFileContent += sContent;
                        break;
                    case TemplateLib.FEATURE_DUPLEX:
                        Log.Information("Adding Duplex ...");
                        // The duplex bits come from objJson.options, not from a PrinterProps
                        // member. An empty result means the simplex-only bit was set.
                        sContent = AddDuplex2Ppd(iDuplexValue: objJson.options);
                        if (!string.IsNullOrEmpty(sContent))
                        {
                            sPpdFileContent += sContent + Environment.NewLine;
                        }
                        else
                        {
                            Log.Information($"Duplex capability is not supported (Duplex = {objJson.options}). No Duplex capability added into PPD file.");
                        }
                        break;
                    case TemplateLib.FEATURE_PAGE_MEDIASIZE:
                        Log.Information("Processing Paper Sizes ...");
                        // Only a list of exactly one blank entry counts as missing here. The error
                        // code set in this branch ends the loop after the switch and skips the
                        // file write. An empty list, or several blank entries, go on to
                        // AddPageSize2Ppd, which returns nothing for them, so the method returns
                        // PPDGEN_ERROR_MISSING_DATA below.
                        if (props.m_strPapers.Count() == 1 && props.m_strPapers[0].Trim().Length == 0)
                        {
                            iErrCode = ErrorHandling.ErrCodes.PPDGEN_ERROR_PAPERSIZE_MISSING;
                            Log.Error($"Paper Size list is Empty. Error Code = {Convert.ToInt32(iErrCode)}");
                        }
                        else
                        {
                            Log.Information("Adding Page Sizes ...");
                            // The four paper blocks use the same list and default, and each one
                            // parses the list again with SplitPaperSizeData. Regions, imageable
                            // areas and dimensions are added only when the page size block is
                            // non-empty. They apply the same parse and duplicate rules, so they
                            // end up with the same set of ids.
                            sContent = AddPageSize2Ppd(options: props.m_strPapers, sDefault: props.m_strDefaultPaper);
                            if (!string.IsNullOrEmpty(sContent))
                            {
                                sPpdFileContent += sContent + Environment.NewLine;
                                Log.Information("Adding Page Regions ...");
                                sContent = AddPageRegion2Ppd(options: props.m_strPapers, sDefault: props.m_strDefaultPaper);
                                sPpdFileContent += sContent + Environment.NewLine;

                                Log.Information("Adding Imageable Areas ...");
                                sContent = AddImageableArea2Ppd(options: props.m_strPapers, sDefault: props.m_strDefaultPaper);
                                // AddImageableArea2Ppd and AddPaperDimension2Ppd already end their
                                // text with a newline, so none is added here.
                                sPpdFileContent += sContent;

                                Log.Information("Adding Paper Dimensions ...");
                                sContent = AddPaperDimension2Ppd(options: props.m_strPapers, sDefault: props.m_strDefaultPaper);
                                sPpdFileContent += sContent;
                            }
                            else
                            {
                                Log.Fatal("Failed to add Page Sizes and related capabilities like Page Regions, Imageable Areas and Paper Dimensions into PPD file.");
                                // Returns straight out of the method, so the remaining features
                                // are not processed and no file is written.
                                return ErrorHandling.ErrCodes.PPDGEN_ERROR_MISSING_DATA;
                            }
                        }
                        break;
                    case TemplateLib.FEATURE_PAGE_RESOLUTION:
                        Log.Information("Adding Page resolutions ...");
                        // Max over strings returns the element that sorts last. The empty string
                        // sorts before ordinary non-empty text, so this test in practice asks for
                        // at least one non-empty entry. The Length test comes first.
                        if (props.m_strRes.Length != 0 && props.m_strRes.Max() != "")
                        {
                            sContent = AddResolution2Ppd(options: props.m_strRes, sDefault: props.m_strDefaultRes);
                            if (!string.IsNullOrEmpty(sContent))
                            {
                                sPpdFileContent += sContent + Environment.NewLine;
                            }
                            else
                            {
                                Log.Information("Failed to add Resolution capability into PPD file.");
                            }
                        }
                        else
                        {
                            Log.Information("Resolution list is empty.");
                        }
                        break;
                    case TemplateLib.FEATURE_JOB_INPUT_BIN:
                        Log.Information("Adding Input Bins ...");
                        // Uses the same non-empty test as the resolutions, applied to the tray
                        // list.
                        if (props.m_strTrays.Length != 0 && props.m_strTrays.Max() != "")
                        {
                            sContent = AddInputBin2Ppd(options: props.m_strTrays, sDefault: props.m_strDefaultTray);
                            if (!string.IsNullOrEmpty(sContent))
                            {
                                sPpdFileContent += sContent + Environment.NewLine;
                            }
                            else
                            {
                                Log.Information("Failed to add available Input Bins into PPD file.");
                            }
                        }
                        else
                        {
                            Log.Information("Tray list is empty.");
                        }
                        break;
                    case TemplateLib.FEATURE_PAGE_NUP:
                        Log.Information("Adding NUp ...");
                        // The N-up block needs at least one support bit. The orientation block is
                        // added whenever N-up content came back, and the layout block also needs a
                        // non-zero direction mask. The default N-up count and the default layout
                        // are read from the device mode held in props.
                        if (props.m_dwNUpPossibilities > 0)
                        {
                            sContent = AddNUPPossibilities2Ppd(iPossibilities: props.m_dwNUpPossibilities, iSheetsPerPage: props.tpDevMode.nup.uSheetsPerPage);
                            if (!string.IsNullOrEmpty(sContent))
                            {
                                sPpdFileContent += sContent + Environment.NewLine;
                                sContent = AddNUPOrientation2Ppd();
                                sPpdFileContent += sContent + Environment.NewLine;
                                if (props.m_dwNUpDirection > 0)
                                {
                                    sContent = AddNUPLayout2Ppd(iNupLayout: props.m_dwNUpDirection, iDefLayout: props.tpDevMode.nup.uPresentationDirection);
                                    sPpdFileContent += sContent;
                                }
                                else
                                {
                                    Log.Information("NUp Direction Direction capability is not available.");
                                }
                            }
                            else
                            {
                                Log.Information("Failed to add NUp and related capabilities like NUp Orientation and NUp Layout into PPD file.");
                            }
                        }
                        else
                        {
                            Log.Information("NUp capability is not available.");
                        }
                        break;
                    case TemplateLib.FEATURE_PANCHING:
                        Log.Information("Adding Punching capability...");
                        // The punch and staple branches each take a capability mask from props and
                        // read their defaults from the same tpDevMode structure.
                        if (props.m_dwPunchCaps > 0)
                        {
                            sContent = AddPunching2Ppd(iPunching: props.m_dwPunchCaps, DM: props.tpDevMode);
                            if (!string.IsNullOrEmpty(sContent))
                            {
                                sPpdFileContent += sContent + Environment.NewLine;
                            }
                            else
                            {
                                Log.Information("Failed to add Punching capability into PPD file.");
                            }
                        }
                        else
                        {
                            Log.Information("Punching capability is not available.");
                        }
                        break;
                    case TemplateLib.FEATURE_STAPLE:
                        Log.Information("Adding Stapling capability...");
                        if (props.m_dwStapleCaps > 0)
                        {
                            sContent = AddStapling2Ppd(iStapling: props.m_dwStapleCaps, DM: props.tpDevMode);
                            if (!string.IsNullOrEmpty(sContent))
                            {
                                sPpdFileContent += sContent + Environment.NewLine;
                            }
                            else
                            {
                                Log.Information("Failed to add Stapling capability into PPD file.");
                            }
                        }
                        else
                        {
                            Log.Information("Stapling capability is not available.");
                        }
                        break;
                }
                // Within this loop only the paper branch sets iErrCode, so this is where a missing
                // paper list ends the feature walk.
                if(iErrCode != ErrorHandling.ErrCodes.PPDGEN_ERROR_SUCCESS)
                {
                    Log.Error($"PPD file generating process stopped because of the Error Code {Convert.ToInt32(iErrCode)}");
                    break;
                }
            }

            // The font trailer is appended and the file written only when no error code was
            // recorded.
            if(iErrCode == ErrorHandling.ErrCodes.PPDGEN_ERROR_SUCCESS)
            {
                Log.Information("Writing the PPD file down ...");
                // The trailer holds the default font, the font list and a closing comment block.
                // None of it depends on the printer data.
                string sEndingStuff = "*DefaultFont: Courier\r\n" +
                                      "*Font AvantGarde-Book: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font AvantGarde-BookOblique: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font AvantGarde-Demi: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font AvantGarde-DemiOblique: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Bookman-Demi: Standard \"(001.004S)\" Standard ROM\r\n" +
                                      "*Font Bookman-DemiItalic: Standard \"(001.004S)\" Standard ROM\r\n" +
                                      "*Font Bookman-Light: Standard \"(001.004S)\" Standard ROM\r\n" +
                                      "*Font Bookman-LightItalic: Standard \"(001.004S)\" Standard ROM\r\n" +
                                      "*Font Courier: Standard \"(002.004S)\" Standard ROM\r\n" +
                                      "*Font Courier-Bold: Standard \"(002.004S)\" Standard ROM\r\n" +
                                      "*Font Courier-BoldOblique: Standard \"(002.004S)\" Standard ROM\r\n" +
                                      "*Font Courier-Oblique: Standard \"(002.004S)\" Standard ROM\r\n" +
                                      "*Font Helvetica: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-Bold: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-BoldOblique: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-Narrow: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-Narrow-Bold: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-Narrow-BoldOblique: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-Narrow-Oblique: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font Helvetica-Oblique: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font NewCenturySchlbk-Bold: Standard \"(001.009S)\" Standard ROM\r\n" +
                                      "*Font NewCenturySchlbk-BoldItalic: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font NewCenturySchlbk-Italic: Standard \"(001.006S)\" Standard ROM\r\n" +
                                      "*Font NewCenturySchlbk-Roman: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Palatino-Bold: Standard \"(001.005S)\" Standard ROM\r\n" +
                                      "*Font Palatino-BoldItalic: Standard \"(001.005S)\" Standard ROM\r\n" +
                                      "*Font Palatino-Italic: Standard \"(001.005S)\" Standard ROM\r\n" +
                                      "*Font Palatino-Roman: Standard \"(001.005S)\" Standard ROM\r\n" +
                                      "*Font Symbol: Special \"(001.007S)\" Special ROM\r\n" +
                                      "*Font Times-Bold: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Times-BoldItalic: Standard \"(001.009S)\" Standard ROM\r\n" +
                                      "*Font Times-Italic: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font Times-Roman: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font ZapfChancery-MediumItalic: Standard \"(001.007S)\" Standard ROM\r\n" +
                                      "*Font ZapfDingbats: Special \"(001.004S)\" Standard ROM\r\n" +
                                      $"{Environment.NewLine}*%\r\n*% End of \"$Id: TPPS.ppd,v 1.1.1.1 2020/12/01 12:35:24 devuser Exp $\".\r\n*%";
                sPpdFileContent += sEndingStuff;

                // An existing file at this path is replaced.
                File.WriteAllText(path: sPpdFilePath, contents: sPpdFileContent);

                Log.Information($"PPD file \"{sPpdFilePath}\" created. The returned code is {Convert.ToInt32(iErrCode)}");
                // Logged at Debug level. With the Verbose minimum set in Main, the complete PPD
                // text also goes to the console and the log file.
                Log.Debug("Full content of the PPD file:\n\r" + sPpdFileContent);
            }

            // When this is success, the file has been written.
            return iErrCode;
        }

        /// <summary>
        /// Replaces the two header placeholders in the given text and returns the result. Only the
        /// two values tested below give True and RGB; every other value, COLOR_UNDEFINED included,
        /// gives False and Gray.
        /// </summary>
        static string AddColor2Ppd(int iColor, string sNumColors, string sFileContent)
        {
            if (iColor == PrinterProps.COLOR_COLOR || iColor == PrinterProps.COLOR_MONOCHROME)
            {
                sFileContent = sFileContent.Replace("%COLOR_DEVICE%", "True");
                sFileContent = sFileContent.Replace("%COLOR_SPACE%", "RGB");
            }
            else
            {
                sFileContent = sFileContent.Replace("%COLOR_DEVICE%", "False");
                sFileContent = sFileContent.Replace("%COLOR_SPACE%", "Gray");
            }
            return sFileContent;
        }

        /// <summary>
        /// Bit 1 set means no duplex block is produced and an empty string is returned. Otherwise a
        /// block with three fixed choices is built. The default is the lowest of bits 2, 4 and 8
        /// that is set, because the first Replace consumes the placeholder, or None without them.
        /// </summary>
        static string AddDuplex2Ppd(int iDuplexValue)
        {
            string sDuplexBody = "";

            if ((iDuplexValue & PrinterProps.PROP_SIMPLEX) == PrinterProps.PROP_SIMPLEX)
            {
                //Duplexing is not definitely supported by the printer driver.
                return sDuplexBody;
            }
            else
            {
                // The header holds one %DEFAULT_OPTION%. Each Replace below whose bit test passes
                // tries to fill it.
                sDuplexBody = "*OpenUI *Duplex/Double-Sided Printing: PickOne\r\n" +
                              "*OrderDependency: 20 AnySetup *Duplex\r\n" +
                              "*DefaultDuplex: %DEFAULT_OPTION%\r\n";

                if ((iDuplexValue & PrinterProps.PROP_DUPLEX_SIMPLEX) == PrinterProps.PROP_DUPLEX_SIMPLEX)
                {
                    sDuplexBody = sDuplexBody.Replace("%DEFAULT_OPTION%", "None");
                }
                if ((iDuplexValue & PrinterProps.PROP_DUPLEX_HORIZONTAL) == PrinterProps.PROP_DUPLEX_HORIZONTAL)
                {
                    sDuplexBody = sDuplexBody.Replace("%DEFAULT_OPTION%", "DuplexNoTumble");
                }
                if ((iDuplexValue & PrinterProps.PROP_DUPLEX_VERTICAL) == PrinterProps.PROP_DUPLEX_VERTICAL)
                {
                    sDuplexBody = sDuplexBody.Replace("%DEFAULT_OPTION%", "DuplexTumble");
                }
                sDuplexBody = sDuplexBody.Replace("%DEFAULT_OPTION%", "None");

                // The same three choices are built from one template whatever bits are set. None
                // turns duplex off, DuplexNoTumble enables it with Tumble false, and DuplexTumble
                // enables it with Tumble true. Each copy of the template is filled before it is
                // appended.
                string sDuplexStuff = TemplateLib.PpdDuplexTemplate;
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_TUMBLE%", "None");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_EDGE%", "off");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_ENABLED%", "false");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_TUMBLE_ENABLED%", "");
                sDuplexBody += sDuplexStuff;

                sDuplexStuff = TemplateLib.PpdDuplexTemplate;
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_TUMBLE%", "DuplexNoTumble");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_EDGE%", "Long Edge (Standard)");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_ENABLED%", "true");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_TUMBLE_ENABLED%", " /Tumble false");
                sDuplexBody += sDuplexStuff;

                sDuplexStuff = TemplateLib.PpdDuplexTemplate;
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_TUMBLE%", "DuplexTumble");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_EDGE%", "Short Edge (Flip)");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_ENABLED%", "true");
                sDuplexStuff = sDuplexStuff.Replace("%DUPLEX_TUMBLE_ENABLED%", " /Tumble true");
                sDuplexBody += sDuplexStuff;

                // This block ends with one newline, and the caller adds another.
                sDuplexBody += "*CloseUI: *Duplex" + Environment.NewLine;

            }
            return sDuplexBody;
        }

        /// <summary>
        /// Builds the PageSize UI block. Each option is parsed by SplitPaperSizeData, and options
        /// that fail to parse or repeat an id already emitted are logged and skipped. Returns an
        /// empty string when no option produced a choice, which the caller treats as missing data.
        /// </summary>
        static string AddPageSize2Ppd(string[] options, string sDefault)
        {
            // One eight-slot array is reused for every option. SplitPaperSizeData overwrites the
            // slots it reaches, and an option that fails may leave earlier slots changed, but that
            // option is skipped.
            string[] attribValues = { "", "", "", "", "", "", "", "" };
            List<string> addedOffsetID = new List<string>();

            string sPageSizeBody = "*OpenUI *PageSize/Media Size: PickOne\r\n*OrderDependency: 10 AnySetup *PageSize\r\n*DefaultPageSize: %DEFAULT_OPTION%\r\n";
            string sPageSize;

            foreach (string sOption in options)
            {
                if (SplitPaperSizeData(attribValues: ref attribValues, sOption: sOption))
                {
                    addedOffsetID.Sort();

                    // FindIndex uses the id string's Equals, an ordinal, case-sensitive match, so
                    // '9' and ' 9' are different ids. The first occurrence of an id is kept.
                    if (addedOffsetID.FindIndex(match: attribValues[0].Equals) != -1)
                    {
                        Log.Error($"The Id of the PaperSize named {attribValues[3]} is duplicate. The PaperSize ignored and the process resumed. " +
                            $"Error Code = {Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_DIPLICATE_ID)}");
                        continue;
                    }
                    addedOffsetID.Add(attribValues[0]);

                    // Without a default, the first accepted option becomes the default, because
                    // later Replace calls find no placeholder. With a default, only field 0 of the
                    // parsed default text is inserted, and it is not looked up in the list.
                    if (string.IsNullOrEmpty(sDefault))
                    {
                        sPageSizeBody = sPageSizeBody.Replace("%DEFAULT_OPTION%", attribValues[0]);
                    }
                    else
                    {
                        string[] attribDef = { "", "", "", "", "", "", "", "" };
                        SplitPaperSizeData(attribValues: ref attribDef, sOption: sDefault);
                        sPageSizeBody = sPageSizeBody.Replace("%DEFAULT_OPTION%", attribDef[0]);
                    }

                    sPageSize = TemplateLib.PpdPageSizeTemplate;
                    sPageSize = sPageSize.Replace("%PAGE_SIZE_ID%", attribValues[0]);
                    sPageSize = sPageSize.Replace("%PAGE_SIZE_NAME%", attribValues[3]);
                    // Sizes in tenths of a millimetre become points. Width 2100 gives
                    // round(595.28) = 595 and length 2970 gives round(841.89) = 842.
                    // Convert.ToInt32 throws on non-numeric text, and that exception reaches Main.
                    // Math.Round rounds halves to the even neighbour.
                    sPageSize = sPageSize.Replace("%WIDTH_MM%", Math.Round(Convert.ToInt32(attribValues[1]) * mm2Inch * 72 / 10.0).ToString());
                    sPageSizeBody += sPageSize.Replace("%LENGTH_MM%", Math.Round(Convert.ToInt32(attribValues[2]) * mm2Inch * 72 / 10.0).ToString());
                }
                else
                {
                    Log.Error($"Some data of the PaperSize defined as '{sOption}' is missing. The PaperSize ignored and the process resumed. " +
                              $"Error Code = {Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_MISSING_DATA)}");
                    continue;
                }
            }

            // Comparing with the untouched header shows whether any option was accepted. If none
            // was, an empty string is returned instead of an empty block.
            if (sPageSizeBody != "*OpenUI *PageSize/Media Size: PickOne\r\n*OrderDependency: 10 AnySetup *PageSize\r\n*DefaultPageSize: %DEFAULT_OPTION%\r\n")
            {
                sPageSizeBody += "*CloseUI: *PageSize" + Environment.NewLine;
            }
            else
                sPageSizeBody = "";

            return sPageSizeBody;
        }

        /// <summary>
        /// Applies the same parse, duplicate and default rules as AddPageSize2Ppd and produces
        /// PageRegion choices with the same ids and sizes. Duplicates and unparsable options are
        /// skipped silently here, since the page size pass has already logged them.
        /// </summary>
        static string AddPageRegion2Ppd(string[] options, string sDefault)
        {
            string[] attribValues = { "", "", "", "", "", "", "", "" };
            List<string> addedOffsetID = new List<string>();

            string sPageRegionBody = "*OpenUI *PageRegion: PickOne\r\n*OrderDependency: 10 AnySetup *PageRegion\r\n*DefaultPageRegion: %DEFAULT_OPTION%\r\n";
            string sPageRegion;

            foreach (string sOption in options)
            {
                if (SplitPaperSizeData(attribValues: ref attribValues, sOption: sOption))
                {
                    addedOffsetID.Sort();

                    if (addedOffsetID.FindIndex(match: attribValues[0].Equals) != -1)
                    {
                        continue;
                    }
                    addedOffsetID.Add(attribValues[0]);

                    if (string.IsNullOrEmpty(sDefault))
                    {
                        sPageRegionBody = sPageRegionBody.Replace("%DEFAULT_OPTION%", attribValues[0]);
                    }
                    else
                    {
                        string[] attribDef = { "", "", "", "", "", "", "", "" };
                        SplitPaperSizeData(attribValues: ref attribDef, sOption: sDefault);
                        sPageRegionBody = sPageRegionBody.Replace("%DEFAULT_OPTION%", attribDef[0]);
                    }

                    sPageRegion = TemplateLib.PpdPageRegionTemplate;
                    sPageRegion = sPageRegion.Replace("%PAGE_REGION_ID%", attribValues[0]);
                    sPageRegion = sPageRegion.Replace("%PAGE_REGION_NAME%", attribValues[3]);
                    sPageRegion = sPageRegion.Replace("%WIDTH_MM%", Math.Round(Convert.ToInt32(attribValues[1]) * mm2Inch * 72 / 10.0).ToString());
                    sPageRegionBody += sPageRegion.Replace("%LENGTH_MM%", Math.Round(Convert.ToInt32(attribValues[2]) * mm2Inch * 72 / 10.0).ToString());
                }
            }
            if (sPageRegionBody != "*OpenUI *PageRegion: PickOne\r\n*OrderDependency: 10 AnySetup *PageRegion\r\n*DefaultPageRegion: %DEFAULT_OPTION%\r\n")
            {
                sPageRegionBody += "*CloseUI: *PageRegion" + Environment.NewLine;
            }
            else
                sPageRegionBody = "";

            return sPageRegionBody;
        }

        /// <summary>
        /// Emits *DefaultImageableArea and then one imageable-area entry per accepted option, with
        /// no OpenUI wrapper. The parse, duplicate and default rules match AddPageSize2Ppd.
        /// </summary>
        static string AddImageableArea2Ppd(string[] options, string sDefault)
        {
            string[] attribValues = { "", "", "", "", "", "", "", "" };
            List<string> addedOffsetID = new List<string>();

            string sImageableAreaBody = "*DefaultImageableArea: %DEFAULT_OPTION%\r\n";
            string sImageableArea;

            foreach (string sOption in options)
            {
                if (SplitPaperSizeData(attribValues: ref attribValues, sOption: sOption))
                {
                    addedOffsetID.Sort();

                    if (addedOffsetID.FindIndex(match: attribValues[0].Equals) != -1)
                    {
                        continue;
                    }
                    addedOffsetID.Add(attribValues[0]);

                    if (string.IsNullOrEmpty(sDefault))
                    {
                        sImageableAreaBody = sImageableAreaBody.Replace("%DEFAULT_OPTION%", attribValues[0]);
                    }
                    else
                    {
                        string[] attribDef = { "", "", "", "", "", "", "", "" };
                        SplitPaperSizeData(attribValues: ref attribDef, sOption: sDefault);
                        sImageableAreaBody = sImageableAreaBody.Replace("%DEFAULT_OPTION%", attribDef[0]);
                    }

                    sImageableArea = TemplateLib.PpdImageableAreaTemplate;
                    sImageableArea = sImageableArea.Replace("%IMAGEABLE_AREA_ID%", attribValues[0]);
                    sImageableArea = sImageableArea.Replace("%IMAGEABLE_AREA_NAME%", attribValues[3]);
                    if (attribValues[3] == "Custom Size" || attribValues[3] == "Custom")
                    {
                        sImageableArea = sImageableArea.Replace("%IMAGE_AREA_X%", attribValues[1]);
                        sImageableArea = sImageableArea.Replace("%IMAGE_AREA_Y%", attribValues[2]);
                        sImageableArea = sImageableArea.Replace("%IMAGE_AREA_WIDTH%", Math.Round(Convert.ToInt32(attribValues[1]) * mm2Inch * 72 / 10.0).ToString());
                        sImageableAreaBody += sImageableArea.Replace("%IMAGE_AREA_LENGTH%", Math.Round(Convert.ToInt32(attribValues[2]) * mm2Inch * 72 / 10.0).ToString());
                    }
                    else
                    {
                        // For named sizes, fields 4 to 7 are converted to points like the page
                        // size. When the option omitted them, SplitPaperSizeData filled in 0, 0,
                        // width and length, so the area covers the whole sheet: width 2100 and
                        // length 2970 give 0, 0, 595 and 842.
                        sImageableArea = sImageableArea.Replace("%IMAGE_AREA_X%", Math.Round(Convert.ToInt32(attribValues[4]) * mm2Inch * 72 / 10.0).ToString());
                        sImageableArea = sImageableArea.Replace("%IMAGE_AREA_Y%", Math.Round(Convert.ToInt32(attribValues[5]) * mm2Inch * 72 / 10.0).ToString());
                        sImageableArea = sImageableArea.Replace("%IMAGE_AREA_WIDTH%", Math.Round(Convert.ToInt32(attribValues[6]) * mm2Inch * 72 / 10.0).ToString());
                        sImageableAreaBody += sImageableArea.Replace("%IMAGE_AREA_LENGTH%", Math.Round(Convert.ToInt32(attribValues[7]) * mm2Inch * 72 / 10.0).ToString());
                    }
                }
            }

            // A trailing newline ends this section. An unchanged header means nothing was
            // accepted, and then an empty string is returned.
            if (sImageableAreaBody != "*DefaultImageableArea: %DEFAULT_OPTION%\r\n")
            {
                sImageableAreaBody += Environment.NewLine;
            }
            else
                sImageableAreaBody = "";

            return sImageableAreaBody;
        }
        /// <summary>
        /// Emits *DefaultPaperDimension and one entry per accepted option. Fields 1 and 2 are
        /// converted to points exactly as in AddPageSize2Ppd, with the same parse, duplicate and
        /// default rules.
        /// </summary>
        static string AddPaperDimension2Ppd(string[] options, string sDefault)
        {
            string[] attribValues = { "", "", "", "", "", "", "", "" };
            List<string> addedOffsetID = new List<string>();

            string sPaperDimensionBody = "*DefaultPaperDimension: %DEFAULT_OPTION%\r\n";
            string sPaperDimension;

            foreach (string sOption in options)
            {
                if (SplitPaperSizeData(attribValues: ref attribValues, sOption: sOption))
                {
                    addedOffsetID.Sort();

                    if (addedOffsetID.FindIndex(match: attribValues[0].Equals) != -1)
                    {
                        continue;
                    }
                    addedOffsetID.Add(attribValues[0]);

                    if (string.IsNullOrEmpty(sDefault))
                    {
                        sPaperDimensionBody = sPaperDimensionBody.Replace("%DEFAULT_OPTION%", attribValues[0]);
                    }
                    else
                    {
                        string[] attribDef = { "", "", "", "", "", "", "", "" };
                        SplitPaperSizeData(attribValues: ref attribDef, sOption: sDefault);
                        sPaperDimensionBody = sPaperDimensionBody.Replace("%DEFAULT_OPTION%", attribDef[0]);
                    }

                    sPaperDimension = TemplateLib.PpdPaperDimensionTemplate;
                    sPaperDimension = sPaperDimension.Replace("%PAPER_DIMENSION_ID%", attribValues[0]);
                    sPaperDimension = sPaperDimension.Replace("%PAPER_DIMENSION_NAME%", attribValues[3]);
                    sPaperDimension = sPaperDimension.Replace("%PAPER_DIMENSION_WIDTH%", Math.Round(Convert.ToInt32(attribValues[1]) * mm2Inch * 72 / 10.0).ToString());
                    sPaperDimensionBody += sPaperDimension.Replace("%PAPER_DIMENSION_LENGTH%", Math.Round(Convert.ToInt32(attribValues[2]) * mm2Inch * 72 / 10.0).ToString());
                }
            }

            if (sPaperDimensionBody != "*DefaultPaperDimension: %DEFAULT_OPTION%\r\n")
            {
                sPaperDimensionBody += Environment.NewLine;
            }
            else
                sPaperDimensionBody = "";

            return sPaperDimensionBody;
        }

        /// <summary>
        /// Builds the Resolution block from the raw resolution strings. Each entry is parsed as a
        /// 64-bit integer, after removing one leading '*' if present, and entries that fail to
        /// parse are logged and skipped. The four negative device-mode constants, or the same
        /// values read as unsigned 32-bit numbers, map to fixed choices; any other number is used
        /// as the DPI itself.
        /// </summary>
        static string AddResolution2Ppd(string[] options, string sDefault)
        {
            string sResolutionHeader = "*OpenUI *Resolution/Output Resolution: PickOne\r\n" +
                                       "*OrderDependency: 20 AnySetup *Resolution\r\n" +
                                       "*DefaultResolution: %DEFAULT_OPTION%dpi\r\n";
            string sResolution;

            string sResolutionValue = "";
            string sResolutionName = "";
            string sResolutionXY = "";
            long lValue;
            List<string> addedResolution = new List<string>();

            foreach (string sOption in options)
            {
                try
                {
                    // The '*' is only removed before parsing, so "*600" and "600" both yield 600.
                    if (sOption.StartsWith('*'))
                    {
                        lValue = Convert.ToInt64(sOption.Substring(1));
                    }
                    else
                    {
                        lValue = Convert.ToInt64(sOption);
                    }
                }
                catch (Exception)
                {
                    Log.Error($"The Resolution value is invalid (\"{sOption}\"). The value ignored and the process resumed. " +
                              $"Error Code = {Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_INVALID_RESOLUTION)}");
                    continue;
                }

                // 4294967292 to 4294967295 are 2^32 − 4 to 2^32 − 1, the bit patterns of −4 to −1
                // read as unsigned 32-bit values, so both spellings reach the same case. For
                // example "-2" and "4294967294" both give id 2, name Low and 150 dpi, while "300"
                // gives id 300, name '300 DPI' and 300 dpi.
                switch (lValue)
                {
                    case -4: //DMRES_HIGH
                    case 4294967292:
                        sResolutionValue = "4";
                        sResolutionName = "High";
                        sResolutionXY = "600";
                        break;
                    case -3: //DMRES_MEDIUM
                    case 4294967293:
                        sResolutionValue = "3";
                        sResolutionName = "Medium";
                        sResolutionXY = "300";
                        break;
                    case -2: //DMRES_LOW
                    case 4294967294:
                        sResolutionValue = "2";
                        sResolutionName = "Low";
                        sResolutionXY = "150";
                        break;
                    case -1: //DMRES_DRAFT
                    case 4294967295:
                        sResolutionValue = "1";
                        sResolutionName = "Draft";
                        sResolutionXY = "75";
                        break;
                    default:
                        sResolutionValue = lValue.ToString();
                        sResolutionName = lValue.ToString() + " DPI";
                        sResolutionXY = lValue.ToString();
                        break;
                }

                addedResolution.Sort();

                // The check is on the choice id. So a second spelling of the same constant, such
                // as −4 after 4294967292, is skipped as a duplicate, and a plain 4 collides with
                // id 4 from High.
                if (addedResolution.FindIndex(match: sResolutionValue.Equals) != -1)
                {
                    Log.Error($"The Id of the Resolution named {sResolutionValue} is duplicate. The Resolution ignored and the process resumed. " +
                              $"Error Code = {Convert.ToInt32(ErrorHandling.ErrCodes.PPDGEN_ERROR_DIPLICATE_ID)}");
                    continue;
                }
                addedResolution.Add(sResolutionValue);

                // The first accepted entry fills the placeholder, with sDefault if one is given
                // and otherwise with its own id. Once filled, this Replace and the one on the next
                // line do nothing. The header adds 'dpi' after whatever value is inserted.
                if (string.IsNullOrEmpty(sDefault))
                {
                    sResolutionHeader = sResolutionHeader.Replace("%DEFAULT_OPTION%", sResolutionValue);
                }
                else
                {
                    sResolutionHeader = sResolutionHeader.Replace("%DEFAULT_OPTION%", sDefault);
                }

                sResolutionHeader = sResolutionHeader.Replace("%DEFAULT_OPTION%", sResolutionValue);
                sResolution = TemplateLib.PpdResolutionTemplate;
                sResolution = sResolution.Replace("%RES_ID%", sResolutionValue);
                sResolution = sResolution.Replace("%RES_NAME%", sResolutionName);
                sResolution = sResolution.Replace("%DPI_X%", sResolutionXY);
                sResolutionHeader += sResolution.Replace("%DPI_Y%", sResolutionXY);
            }

            // The block is closed even when some entries were skipped.
            sResolutionHeader += "*CloseUI: *Resolution" + Environment.NewLine;
            return sResolutionHeader;
        }

        /// <summary>
        /// Builds the InputSlot block with one choice per tray entry, in list order and without a
        /// duplicate check. Manual feed is false for every choice.
        /// </summary>
        static string AddInputBin2Ppd(string[] options, string sDefault)
        {
            string[] sValues;
            string sTrayHeader = "*OpenUI *InputSlot/Media Source: PickOne\r\n" +
                                 "*OrderDependency: 10 AnySetup *InputSlot\r\n" +
                                 "*DefaultInputSlot: %DEFAULT_OPTION%\r\n";
            string sTray;

            foreach (string sOption in options)
            {
                // An entry such as '3,Tray 3' gives id 3 and name 'Tray 3'. An entry with neither
                // separator has a single element, so reading sValues[1] throws
                // IndexOutOfRangeException, which Main maps to PPDGEN_ERROR_UNKNOWN.
                sValues = sOption.Split(delimiterChars);

                // As in the other builders, the first entry fixes the default. When sDefault is
                // given, only its text before the first separator is used.
                if (string.IsNullOrEmpty(sDefault))
                {
                    sTrayHeader = sTrayHeader.Replace("%DEFAULT_OPTION%", sValues[0]);
                }
                else
                {
                    string[] sValuesDef = sDefault.Split(delimiterChars);
                    sTrayHeader = sTrayHeader.Replace("%DEFAULT_OPTION%", sValuesDef[0]);
                }

                sTray = TemplateLib.PpdTrayTemplate;
                sTray = sTray.Replace("%TRAY_ID%", sValues[0]);
                sTray = sTray.Replace("%TRAY_NAME%", sValues[1]);
                sTray = sTray.Replace("%MANUAL_FEED%", "false");
                // The media position value is the tray id itself.
                sTrayHeader += sTray.Replace("%MEDIA_POSITION%", "MediaPosition " + sValues[0]);
            }

            sTrayHeader += "*CloseUI: *InputSlot" + Environment.NewLine;
            return sTrayHeader;
        }

        /// <summary>
        /// Adds one Nup choice for each support flag that is set. The flags are tested from 1 up to
        /// 64, so the choices appear in ascending order. The block is closed even when no flag
        /// matches.
        /// </summary>
        static string AddNUPPossibilities2Ppd(UInt32 iPossibilities, UInt32 iSheetsPerPage)
        {
            string sNupBody = "*OpenUI *Nup/N-up Printing: PickOne\r\n" +
                              "*FoomaticRIPOption Nup: enum CmdLine A\r\n" +
                              "*OrderDependency: 200 AnySetup *Nup\r\n" +
                              "*DefaultNup: %DEFAULT_OPTION% \r\n";

            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_1) == (uint)Converter.TP_NUP_SUPPORT.FLAG_1)
            {
                sNupBody = BuildNUPBody(sNupValue: "1", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }
            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_2) == (uint)Converter.TP_NUP_SUPPORT.FLAG_2)
            {
                sNupBody = BuildNUPBody(sNupValue: "2", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }

            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_4) == (uint)Converter.TP_NUP_SUPPORT.FLAG_4)
            {
                sNupBody = BuildNUPBody(sNupValue: "4", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }
            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_8) == (uint)Converter.TP_NUP_SUPPORT.FLAG_8)
            {
                sNupBody = BuildNUPBody(sNupValue: "8", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }
            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_16) == (uint)Converter.TP_NUP_SUPPORT.FLAG_16)
            {
                sNupBody = BuildNUPBody(sNupValue: "16", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }
            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_32) == (uint)Converter.TP_NUP_SUPPORT.FLAG_32)
            {
                sNupBody = BuildNUPBody(sNupValue: "32", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }
            if ((iPossibilities & (uint)Converter.TP_NUP_SUPPORT.FLAG_64) == (uint)Converter.TP_NUP_SUPPORT.FLAG_64)
            {
                sNupBody = BuildNUPBody(sNupValue: "64", sContent: sNupBody, iSheetsPerPage: iSheetsPerPage);
            }

            sNupBody += "*CloseUI: *Nup" + Environment.NewLine;
            return sNupBody;
        }

        /// <summary>
        /// Appends one choice to sContent and fills the default if the placeholder is still there.
        /// With value '4' the choice gets id '4up', name '4-up' and value '-4'; value '1' gets an
        /// empty value.
        /// </summary>
        static string BuildNUPBody(string sNupValue, string sContent, uint iSheetsPerPage)
        {
            string sNup = "";

            // A non-zero sheets-per-page count from the device mode becomes the default on the
            // first call, whether or not a matching choice is listed; later calls find no
            // placeholder. With 0, the first listed choice becomes the default.
            if (iSheetsPerPage > 0)
            {
                sContent = sContent.Replace("%DEFAULT_OPTION%", iSheetsPerPage + "up");
            }
            else
            {
                sContent = sContent.Replace("%DEFAULT_OPTION%", sNupValue + "up");
            }

            sNup = TemplateLib.PpdNUpTemplate;
            sNup = sNup.Replace("%NUP_ID%", sNupValue + "up");
            sNup = sNup.Replace("%NUP_NAME%", sNupValue + "-up");
            if (sNupValue == "1")
            {
                sContent += sNup.Replace("%NUP_VALUE%", "");
            }
            else
            {
                sContent += sNup.Replace("%NUP_VALUE%", "-" + sNupValue);
            }
            return sContent;
        }

        /// <summary>
        /// Lists Portrait, Landscape and Seascape with the values '', '-ol' and '-os'. Only the
        /// first Replace of %DEFAULT_OPTION% takes effect, so the default is port, and the two
        /// later Replace calls on the header find nothing.
        /// </summary>
        static string AddNUPOrientation2Ppd()
        {
            string sNupOrientationBody = "*OpenUI *NupOrient/N-up Orientation: PickOne\r\n" +
                                         "*FoomaticRIPOption NupOrient: enum CmdLine A\r\n" +
                                         "*OrderDependency: 200 AnySetup *NupOrient\r\n" +
                                         "*DefaultNupOrient: %DEFAULT_OPTION% \r\n";
            sNupOrientationBody = sNupOrientationBody.Replace("%DEFAULT_OPTION%", "port");
            string sNupOrientation = TemplateLib.PpdNUpOrientationTemplate;
            sNupOrientation = sNupOrientation.Replace("%ORIENTATION_ID%", "port");
            sNupOrientation = sNupOrientation.Replace("%ORIENTATION_NAME%", "Portrait");
            sNupOrientationBody += sNupOrientation.Replace("%ORIENTATION_VALUE%", "");

            sNupOrientationBody = sNupOrientationBody.Replace("%DEFAULT_OPTION%", "land");
            sNupOrientation = TemplateLib.PpdNUpOrientationTemplate;
            sNupOrientation = sNupOrientation.Replace("%ORIENTATION_ID%", "land");
            sNupOrientation = sNupOrientation.Replace("%ORIENTATION_NAME%", "Landscape");
            sNupOrientationBody += sNupOrientation.Replace("%ORIENTATION_VALUE%", "-ol");

            sNupOrientationBody = sNupOrientationBody.Replace("%DEFAULT_OPTION%", "sea");
            sNupOrientation = TemplateLib.PpdNUpOrientationTemplate;
            sNupOrientation = sNupOrientation.Replace("%ORIENTATION_ID%", "sea");
            sNupOrientation = sNupOrientation.Replace("%ORIENTATION_NAME%", "Seascape");
            sNupOrientationBody += sNupOrientation.Replace("%ORIENTATION_VALUE%", "-os");

            sNupOrientationBody += "*CloseUI: *NupOrient" + Environment.NewLine;
            return sNupOrientationBody;
        }

        /// <summary>
        /// Adds one layout choice for each direction flag that is set, in ascending order from 1 to
        /// 128. BuildNUPLayoutBody maps each numeric value to an id and a name.
        /// </summary>
        static string AddNUPLayout2Ppd(uint iNupLayout, uint iDefLayout)
        {
            string sNupLayoutBody = "";

            sNupLayoutBody = "*OpenUI *NupLayout/N-up Layout: PickOne\r\n" +
                             "*FoomaticRIPOption NupLayout: enum CmdLine A\r\n" +
                             "*OrderDependency: 31 AnySetup *NupLayout\r\n" +
                             "*DefaultNupLayout: %DEFAULT_OPTION% \r\n";

            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_1) == (uint)Converter.TP_NUP_LAYOUT.FLAG_1)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "1", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_2) == (uint)Converter.TP_NUP_LAYOUT.FLAG_2)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "2", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_4) == (uint)Converter.TP_NUP_LAYOUT.FLAG_4)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "4", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_8) == (uint)Converter.TP_NUP_LAYOUT.FLAG_8)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "8", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_16) == (uint)Converter.TP_NUP_LAYOUT.FLAG_16)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "16", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_32) == (uint)Converter.TP_NUP_LAYOUT.FLAG_32)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "32", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_64) == (uint)Converter.TP_NUP_LAYOUT.FLAG_64)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "64", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }
            if ((iNupLayout & (uint)Converter.TP_NUP_LAYOUT.FLAG_128) == (uint)Converter.TP_NUP_LAYOUT.FLAG_128)
            {
                sNupLayoutBody = BuildNUPLayoutBody(sNupLayoutValue: "128", sContent: sNupLayoutBody, iDefLayout: iDefLayout);
            }

            sNupLayoutBody += "*CloseUI: *NupLayout" + Environment.NewLine;
            return sNupLayoutBody;
        }

        /// <summary>
        /// The choice id, name and value come from sNupLayoutValue. The choice matching iDefLayout
        /// becomes the default, or the first choice when iDefLayout is 0.
        /// </summary>
        static string BuildNUPLayoutBody(string sNupLayoutValue, string sContent, uint iDefLayout)
        {
            string sNupLayout = "";

            string sTemplateID = "";
            string sTemplateName = "";

            // Every value passed in by AddNUPLayout2Ppd is one of the eight listed cases. Any
            // other value falls back to RightBottom.
            switch (Convert.ToUInt32(sNupLayoutValue))
            {
                case 1:
                    sTemplateID = "RightBottom";
                    sTemplateName = "Right Bottom";
                    break;
                case 2:
                    sTemplateID = "BottomRight";
                    sTemplateName = "Bottom Right";
                    break;
                case 4:
                    sTemplateID = "LeftBottom";
                    sTemplateName = "Left Bottom";
                    break;
                case 8:
                    sTemplateID = "BottomLeft";
                    sTemplateName = "Bottom Left";
                    break;
                case 16:
                    sTemplateID = "RightTop";
                    sTemplateName = "Right Top";
                    break;
                case 32:
                    sTemplateID = "TopRight";
                    sTemplateName = "Top Right";
                    break;
                case 64:
                    sTemplateID = "LeftTop";
                    sTemplateName = "Left Top";
                    break;
                case 128:
                    sTemplateID = "TopLeft";
                    sTemplateName = "Top Left";
                    break;
                default:
                    sTemplateID = "RightBottom";
                    sTemplateName = "Right Bottom";
                    break;
            }

            // Example: with iDefLayout 32 and the flags for 1 and 32 set, the first call leaves
            // the placeholder alone and the second call sets TopRight. With iDefLayout 0, the
            // first call fills the placeholder and later ones find nothing.
            if (iDefLayout == 0 || iDefLayout == Convert.ToUInt32(sNupLayoutValue))
            {
                sContent = sContent.Replace("%DEFAULT_OPTION%", sTemplateID);
            }
            sNupLayout = TemplateLib.PpdNUpLayoutTemplate;
            sNupLayout = sNupLayout.Replace("%LAYOUT_ID%", sTemplateID);
            sNupLayout = sNupLayout.Replace("%LAYOUT_NAME%", sTemplateName);
            // The numeric flag value, for example '32', becomes the choice's value.
            sContent += sNupLayout.Replace("%LAYOUT_VALUE%", sNupLayoutValue);

            return sContent;
        }

        /// <summary>
        /// Returns nothing for COLOR_UNDEFINED. For any other value, both choices are listed, and
        /// "Color" is the default only for COLOR_COLOR.
        /// </summary>
        static string AddColorMode2PPD(int iColor, string sNumColors)
        {
            if (iColor == PrinterProps.COLOR_UNDEFINED)
            {
                return "";
            }

            string sColorModeBody = "*OpenUI *ColorMode/Color Mode: PickOne\r\n" +
                                    "*FoomaticRIPOption ColorMode: enum CmdLine A\r\n" +
                                    "*OrderDependency: 120 AnySetup *ColorMode\r\n" +
                                    "*DefaultColorMode: %DEFAULT_OPTION%  \r\n";
            
            sColorModeBody = sColorModeBody.Replace("%DEFAULT_OPTION%", iColor == PrinterProps.COLOR_COLOR ? "Color" : "Grayscale");

            string sColorMode = TemplateLib.PpdColorTemplate;
            sColorMode = sColorMode.Replace("%COLOR_MODE_ID%", "Color");
            sColorMode = sColorMode.Replace("%COLOR_MODE_NAME%", "Color");
            sColorModeBody += sColorMode.Replace("%COLOR_MODE_VALUE%", "-c");

            sColorMode = TemplateLib.PpdColorTemplate;
            sColorMode = sColorMode.Replace("%COLOR_MODE_ID%", "Grayscale");
            sColorMode = sColorMode.Replace("%COLOR_MODE_NAME%", "Black & White");
            sColorModeBody += sColorMode.Replace("%COLOR_MODE_VALUE%", "-g");

            // The block ends with two newlines, and the caller appends it without adding another.
            sColorModeBody += "*CloseUI: *ColorMode" + Environment.NewLine + Environment.NewLine;
            return sColorModeBody;
        }

        /// <summary>
        /// Builds the RIPunch block: an Off choice with id 0, then entries for each edge whose
        /// capability bit is set, in the order left, right, top, bottom. The default is uPunching
        /// written as a decimal number. Each edge gets one entry for each hole-count bit set in
        /// uPunchNumHoles.
        /// </summary>
        static string AddPunching2Ppd(UInt32 iPunching, TPRIVATEDEVMODEEX3 DM)
        {
            string sPunching = "*OpenUI *RIPunch/Punch: PickOne\r\n" +
                               "*OrderDependency: 230 AnySetup *RIPunch\r\n" +
                               "*DefaultRIPunch: %DEFAULT_OPTION%\r\n" +
                               "*RIPunch 0/Off: \"<< /Punch 0 >> setpagedevice\"\r\n";
            sPunching = sPunching.Replace("%DEFAULT_OPTION%", DM.uPunching.ToString());

            if ((iPunching & (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_LEFTEDGE) == (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_LEFTEDGE)
            {
                sPunching = BuildPunchBody(sPunchValue: "1", sContent: sPunching, iPunching: iPunching, DM: DM);
            }

            if ((iPunching & (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_RIGHTEDGE) == (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_RIGHTEDGE)
            {
                sPunching = BuildPunchBody(sPunchValue: "2", sContent: sPunching, iPunching: iPunching, DM: DM);
            }

            if ((iPunching & (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_TOPEDGE) == (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_TOPEDGE)
            {
                sPunching = BuildPunchBody(sPunchValue: "4", sContent: sPunching, iPunching: iPunching, DM: DM);
            }

            if ((iPunching & (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_BOTTOMEDGE) == (uint)TPOG_CAPABILITY_PUNCH.CAPABILITY_PUNCH_BOTTOMEDGE)
            {
                sPunching = BuildPunchBody(sPunchValue: "8", sContent: sPunching, iPunching: iPunching, DM: DM);
            }

            sPunching += "*CloseUI: *RIPunch" + Environment.NewLine;
            return sPunching;
        }

        static string BuildPunchBody(string sPunchValue, string sContent, uint iPunching, TPRIVATEDEVMODEEX3 DM)
        {
            string sPunchingBody = "";
            string sTemplateName = "";
            string sPositionId = "";

            // The edge value becomes the choice id, but the position id written into the template
            // uses a different numbering: left 0, bottom 1, right 2, top 3.
            switch (sPunchValue)
            {
                case "1":
                    sTemplateName = " at left";
                    sPositionId = "0";
                    break;
                case "2":
                    sTemplateName = " at right";
                    sPositionId = "2";
                    break;
                case "4":
                    sTemplateName = " at top";
                    sPositionId = "3";
                    break;
                case "8":
                    sTemplateName = " at bottom";
                    sPositionId = "1";
                    break;
                default:
                    sTemplateName = " at left";
                    sPositionId = "0";
                    break;
            }

            // Bits 1, 2, 4, 8 and 16 of uPunchNumHoles select entries for 1, 2, 3, 4 and more than
            // 4 holes, and the last is written with hole number 5. Example: uPunchNumHoles 6 on
            // the top edge gives '2 at top' and '3 at top', both with id 4 and position 3.
            if ((DM.uPunchNumHoles & 1) == 1)
            {
                // Replace runs on the whole accumulated body. That touches only the newly appended
                // template, because earlier entries have no placeholders left.
                sPunchingBody += TemplateLib.PpdPunchTemplate;
                sPunchingBody = sPunchingBody.Replace("%PUNCH_ID%", sPunchValue);
                sPunchingBody = sPunchingBody.Replace("%PUNCH_NAME%", "1" + sTemplateName);
                sPunchingBody = sPunchingBody.Replace("%POSITION_ID%", sPositionId);
                sPunchingBody = sPunchingBody.Replace("%HOLE_NUM%", "1");
            }

            // Without a hole count from the device, the two-hole entry is the one emitted.
            if ((DM.uPunchNumHoles & 2) == 2 ||
                 DM.uPunchNumHoles == 0)
            {
                sPunchingBody += TemplateLib.PpdPunchTemplate;
                sPunchingBody = sPunchingBody.Replace("%PUNCH_ID%", sPunchValue);
                sPunchingBody = sPunchingBody.Replace("%PUNCH_NAME%", "2" + sTemplateName);
                sPunchingBody = sPunchingBody.Replace("%POSITION_ID%", sPositionId);
                sPunchingBody = sPunchingBody.Replace("%HOLE_NUM%", "2");
            }

            if ((DM.uPunchNumHoles & 4) == 4)
            {
                sPunchingBody += TemplateLib.PpdPunchTemplate;
                sPunchingBody = sPunchingBody.Replace("%PUNCH_ID%", sPunchValue);
                sPunchingBody = sPunchingBody.Replace("%PUNCH_NAME%", "3" + sTemplateName);
                sPunchingBody = sPunchingBody.Replace("%POSITION_ID%", sPositionId);
                sPunchingBody = sPunchingBody.Replace("%HOLE_NUM%", "3");
            }

            if ((DM.uPunchNumHoles & 8) == 8)
            {
                sPunchingBody += TemplateLib.PpdPunchTemplate;
                sPunchingBody = sPunchingBody.Replace("%PUNCH_ID%", sPunchValue);
                sPunchingBody = sPunchingBody.Replace("%PUNCH_NAME%", "4" + sTemplateName);
                sPunchingBody = sPunchingBody.Replace("%POSITION_ID%", sPositionId);
                sPunchingBody = sPunchingBody.Replace("%HOLE_NUM%", "4");
            }

            if ((DM.uPunchNumHoles & 16) == 16)
            {
                sPunchingBody += TemplateLib.PpdPunchTemplate;
                sPunchingBody = sPunchingBody.Replace("%PUNCH_ID%", sPunchValue);
                sPunchingBody = sPunchingBody.Replace("%PUNCH_NAME%", "More than 4" + sTemplateName);
                sPunchingBody = sPunchingBody.Replace("%POSITION_ID%", sPositionId);
                sPunchingBody = sPunchingBody.Replace("%HOLE_NUM%", "5");
            }

            // The new entries go after everything already in sContent.
            return sContent + sPunchingBody;
        }

        /// <summary>
        /// The default is uDocStaple written as a number. An "Off" choice with id 0 is always
        /// listed first. The ids 10, 20, 40, 80 and 100 are the hex flags 0x10 to 0x100.
        /// </summary>
        static string AddStapling2Ppd(UInt32 iStapling, TPRIVATEDEVMODEEX3 DM)
        {
            // After the Off choice, one choice is added for each staple capability bit that is
            // set, from top-left through saddle stitch.
            string sStapling = "*OpenUI *StapleLocation/Staple: PickOne\r\n" +
                               "*OrderDependency: 220 AnySetup *StapleLocation\r\n" +
                               "*DefaultStapleLocation: %DEFAULT_OPTION%\r\n" +
                               "*StapleLocation 0/Off: \"<< /Staple 0 >> setpagedevice\"\r\n";
            sStapling = sStapling.Replace("%DEFAULT_OPTION%", DM.stapling.uDocStaple.ToString());

            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_TOPLEFT) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_TOPLEFT)
            {
                sStapling = BuildStapleBody(sStapleValue: "1", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_TOPRIGHT) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_TOPRIGHT)
            {
                sStapling = BuildStapleBody(sStapleValue: "2", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_BOTTOMLEFT) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_BOTTOMLEFT)
            {
                sStapling = BuildStapleBody(sStapleValue: "4", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_BOTTOMRIGHT) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_BOTTOMRIGHT)
            {
                sStapling = BuildStapleBody(sStapleValue: "8", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALLEFT) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALLEFT)
            {
                sStapling = BuildStapleBody(sStapleValue: "10", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALRIGHT) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALRIGHT)
            {
                sStapling = BuildStapleBody(sStapleValue: "20", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALTOP) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALTOP)
            {
                sStapling = BuildStapleBody(sStapleValue: "40", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALBOTTOM) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_DUALBOTTOM)
            {
                sStapling = BuildStapleBody(sStapleValue: "80", sContent: sStapling, iStapling: iStapling, DM: DM);
            }
            if ((iStapling & (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_SADDLESTICH) == (uint)TPOG_CAPABILITY_DOCUMENTSTAPLE.CAPABILITY_DSTAPLE_SADDLESTICH)
            {
                sStapling = BuildStapleBody(sStapleValue: "100", sContent: sStapling, iStapling: iStapling, DM: DM);
            }

            sStapling += "*CloseUI: *StapleLocation" + Environment.NewLine;
            return sStapling;
        }

        /// <summary>
        /// Appends one staple choice with id sStapleValue and a fixed name for that id. The angle
        /// and position placeholders are filled from the device mode's stapling fields.
        /// </summary>
        static string BuildStapleBody(string sStapleValue, string sContent, UInt32 iStapling, TPRIVATEDEVMODEEX3 DM)
        {
            string sStaplingBody = "";
            string sTemplateName = "";

            switch (sStapleValue)
            {
                case "1":
                    sTemplateName = "Top left";
                    break;
                case "2":
                    sTemplateName = "Top right";
                    break;
                case "4":
                    sTemplateName = "Bottom left";
                    break;
                case "8":
                    sTemplateName = "Bottom right";
                    break;
                case "10":
                    sTemplateName = "Dual left";
                    break;
                case "20":
                    sTemplateName = "Dual right";
                    break;
                case "40":
                    sTemplateName = "Dual top";
                    break;
                case "80":
                    sTemplateName = "Dual bottom";
                    break;
                case "100":
                    sTemplateName = "Saddle Stitch";
                    break;
                default:
                    sTemplateName = "Top left";
                    break;
            }

            sStaplingBody += TemplateLib.PpdStapleTemplate;
            sStaplingBody = sStaplingBody.Replace("%STAPLE_ID%", sStapleValue);
            sStaplingBody = sStaplingBody.Replace("%STAPLE_NAME%", sTemplateName);
            sStaplingBody = sStaplingBody.Replace("%STAPLE_ANGEL%", DM.stapling.uAngle.ToString());
            sStaplingBody = sStaplingBody.Replace("%STAPLE_POSITION%", DM.stapling.uDocStaple.ToString());

            return sContent + sStaplingBody;
        }

        /// <summary>
        /// Parses one paper text into eight fields: id, width, length, name, then the X, Y, width
        /// and length used for the imageable area. Returns false for blank text or when any of the
        /// first four fields is blank; otherwise it fills blanks in fields 4 to 7 and returns true.
        /// Example: '9,2100,2970,Sheet¶40,40,2020,2890' gives 9, 2100, 2970, Sheet, 40, 40, 2020
        /// and 2890.
        /// </summary>
        static bool SplitPaperSizeData(ref string[] attribValues, string sOption)
        {
            char separator = ',';
            int index;

            if (String.IsNullOrWhiteSpace(sOption))
            {
                return false;
            }

            // From field 3 on, a field without its separator takes the rest of the text, so the
            // last one need not end in ','; the fields after it become blank.
            for (int i = 0; i <= 7; i++)
            {
                // Field 3, the name, alone ends at '¶', so commas inside a name stay part of it.
                if (i != 3)
                {
                    separator = ',';
                }
                else
                {
                    separator = '¶';
                }
                // Each pass searches only what is left of the text, because the consumed field and
                // its separator are removed at the end of the pass.
                index = sOption.IndexOf(separator);

                if (index != -1)
                {
                    attribValues[i] = sOption.Substring(startIndex: 0, length: index);
                }
                else
                {
                    // For fields 0 to 2, a missing ',' yields a blank field, which makes the
                    // method return false below; index stays −1, so nothing is removed. From field
                    // 3 on, once the text is used up, IndexOf on the empty rest is −1 and Length −
                    // 1 is also −1, so the remaining fields stay blank.
                    if (i >= 3)
                    {
                        attribValues[i] = sOption;
                        index = sOption.Length - 1;
                    }
                    else
                    {
                        attribValues[i] = "";
                    }
                }

                // Removing index + 1 characters drops the field together with its separator. When
                // the rest was taken whole, index is Length − 1 and the text becomes empty.
                sOption = sOption.Remove(startIndex: 0, count: index + 1);

                // Whitespace-only fields count as blank. Example: '9,2100,2970,Sheet' leaves
                // fields 4 to 7 blank, so they become 0, 0, 2100 and 2970, an area covering the
                // whole sheet.
                if (string.IsNullOrWhiteSpace(attribValues[i]))
                {
                    switch (i)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            return false;
                        case 4:
                        case 5:
                            attribValues[i] = "0";
                            break;
                        case 6:
                            attribValues[i] = attribValues[1];
                            break;
                        case 7:
                            attribValues[i] = attribValues[2];
                            break;
                    }
                    
                }
            }

            //Fixing for Microsoft API's custom paper size name issue: a pair of squere brackets is missing after "Custom" word.
            attribValues[3] = attribValues[3].Replace(oldChar: ':', newChar: ' ');
            return true;
        }
    }
}
