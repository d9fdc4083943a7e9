/*
 * Text pieces from which a PostScript Printer Description file is assembled: a fixed header, font
 * list and footer, and for each printer feature a header that opens the option group plus a
 * template written once per option. Placeholders take the form %NAME%, and every occurrence must
 * be replaced by plain text before output. Each header's %DEFAULT_OPTION% must equal an option
 * keyword produced from the matching template, and the file header also carries %COLOR_DEVICE% and
 * %COLOR_SPACE%. Lines end in CRLF. Headers are const, while templates are static fields that
 * other code can reassign.
 */
using System;

using BeltaNor.DalroTo;


namespace PPDGen
{
    static class TemplateLib
    {
        //TP Feature names
        internal const string FEATURE_PAGE_OUTPUT_COLOR = "color";
        internal const string FEATURE_DUPLEX = "Duplex";
        internal const string FEATURE_PAGE_MEDIASIZE = "Papers";
        internal const string FEATURE_PAGE_RESOLUTION = "Resolutions";
        internal const string FEATURE_JOB_INPUT_BIN = "Trays";
        internal const string FEATURE_PAGE_NUP = "N-UP";
        internal const string FEATURE_PANCHING = "Punching";
        internal const string FEATURE_STAPLE = "Stapling";

        //JSON Data Name
        internal static string[] PPDFeatures = new string[] { FEATURE_PAGE_OUTPUT_COLOR, FEATURE_DUPLEX, FEATURE_PAGE_MEDIASIZE, FEATURE_PAGE_RESOLUTION, FEATURE_JOB_INPUT_BIN, FEATURE_PANCHING, FEATURE_STAPLE };

        //PPD文件头名
        internal const string PpdHeader = "*PPD-Adobe: \"4.3\"\r\n" +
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
            "*TTRasterizer: Type42\r\n\r\n";

        //Header Footer
        internal const string PpdFooter = "*%\r\n" +
            "*% End of \"$Id: TPPS.ppd,v 1.1.1.1 2020/12/01 12:35:24 jdoe Exp $\".\r\n" +
            "*%";

        //Fonts
        internal const string PpdFonts = "*DefaultFont: Courier\r\n" +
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
            "*Font ZapfDingbats: Special \"(001.004S)\" Standard ROM\r\n";

        #region Paper

        /// <summary>
        /// The option keyword goes before the slash and the display text after it; the quoted
        /// PostScript sets the page size as a two-number array. PageRegion reuses the same width
        /// and length tokens, so one set of values fills both lines for a paper.
        /// </summary>
        internal static string PpdPageSizeTemplate = "*PageSize %PAGE_SIZE_ID%/%PAGE_SIZE_NAME%: \"<</PageSize[%WIDTH_MM% %LENGTH_MM%]/ImagingBBox null>>setpagedevice\"\r\n";
        //*PageSize A3/A3: "<</PageSize[842 1191]/ImagingBBox null>>setpagedevice"
        internal const string PpdPageSizeHeader = "*OpenUI *PageSize/Media Size: PickOne\r\n" +
            "*OrderDependency: 10 AnySetup *PageSize\r\n" +
            "*DefaultPageSize: %DEFAULT_OPTION%\r\n";

        /// <summary>
        /// Written once per paper next to the PageSize entry; its ID should match the PageSize
        /// keyword so the two stay paired.
        /// </summary>
        internal static string PpdPageRegionTemplate = "*PageRegion %PAGE_REGION_ID%/%PAGE_REGION_NAME%: \"<</PageSize[%WIDTH_MM% %LENGTH_MM%]/ImagingBBox null>>setpagedevice\"\r\n";
        //*PageRegion A3/A3: "<</PageSize[842 1191]/ImagingBBox null>>setpagedevice"
        internal const string PpdPageRegionHeader = "*OpenUI *PageRegion: PickOne\r\n" +
            "*OrderDependency: 10 AnySetup *PageRegion\r\n" +
            "*DefaultPageRegion: %DEFAULT_OPTION%\r\n";

        /// <summary>
        /// Four numbers inside one quoted string, separated by spaces, as the sample lines below
        /// show.
        /// </summary>
        internal static string PpdImageableAreaTemplate = "*ImageableArea %IMAGEABLE_AREA_ID%/%IMAGEABLE_AREA_NAME%:\t\"%IMAGE_AREA_X% %IMAGE_AREA_Y% %IMAGE_AREA_WIDTH% %IMAGE_AREA_LENGTH%\"\r\n";
        /// <summary>
        /// Only a Default line: ImageableArea and PaperDimension are not *OpenUI choices, so they
        /// get no PickOne header.
        /// </summary>
        internal const string PpdImageableAreaHeader = "*DefaultImageableArea: %DEFAULT_OPTION%\r\n";
        //*ImageableArea A4/A4:		"7 7 587 834"
        //*ImageableArea A6/A6:		"7 7 284 407"

        internal static string PpdPaperDimensionTemplate = "*PaperDimension %PAPER_DIMENSION_ID%/%PAPER_DIMENSION_NAME%: \"%PAPER_DIMENSION_WIDTH% %PAPER_DIMENSION_LENGTH%\"\r\n";
        /// <summary>
        /// Like the ImageableArea default, this should name the same paper keyword as
        /// *DefaultPageSize.
        /// </summary>
        internal const string PpdPaperDimensionHeader = "*DefaultPaperDimension: %DEFAULT_OPTION%\r\n";

        #endregion

        #region Duplex

        /// <summary>
        /// Lower OrderDependency numbers are emitted first, so 20 places duplex after the paper and
        /// tray entries (10) and before color (120), N-up (200), stapling (220) and punching (230).
        /// </summary>
        internal const string PpdDuplexHeader = "*OpenUI *Duplex/Double-Sided Printing: PickOne\r\n" +
            "*OrderDependency: 20 AnySetup *Duplex\r\n" +
            "*DefaultDuplex: %DEFAULT_OPTION%\r\n";

        /// <summary>
        /// %DUPLEX_TUMBLE% is the option keyword and %DUPLEX_EDGE% its display text.
        /// %DUPLEX_ENABLED% and %DUPLEX_TUMBLE_ENABLED% sit side by side with no space, so the
        /// second value must bring its own leading separator or the two run together. Replacing
        /// %DUPLEX_TUMBLE% leaves %DUPLEX_TUMBLE_ENABLED% intact because the closing % differs.
        /// </summary>
        internal static string PpdDuplexTemplate = "*Duplex %DUPLEX_TUMBLE%/%DUPLEX_EDGE%: \"<</Duplex %DUPLEX_ENABLED%%DUPLEX_TUMBLE_ENABLED%>>setpagedevice\"\r\n";

        #endregion

        #region Resolution

        /// <summary>
        /// The literal dpi after %DEFAULT_OPTION% means the default is given as a bare number: 600
        /// gives *DefaultResolution: 600dpi.
        /// </summary>
        internal const string PpdResolutionHeader = "*OpenUI *Resolution/Output Resolution: PickOne\r\n" +
            "*OrderDependency: 20 AnySetup *Resolution\r\n" +
            "*DefaultResolution: %DEFAULT_OPTION%dpi\r\n";

        /// <summary>
        /// The option keyword is %RES_ID% followed by dpi, so %RES_ID% = 600 yields 600dpi, the
        /// same text the header's default produces. %DPI_X% and %DPI_Y% fill the HWResolution array
        /// and may differ.
        /// </summary>
        internal static string PpdResolutionTemplate = "*Resolution %RES_ID%dpi/%RES_NAME%: \"<</HWResolution[%DPI_X% %DPI_Y%] >> setpagedevice\"\r\n";

        #endregion

        #region Tray

        /// <summary>
        /// Uses the standard InputSlot keyword at order 10, alongside the paper entries.
        /// </summary>
        internal const string PpdTrayHeader = "*OpenUI *InputSlot/Media Source: PickOne\r\n" +
            "*OrderDependency: 10 AnySetup *InputSlot\r\n" +
            "*DefaultInputSlot: %DEFAULT_OPTION%\r\n";

        /// <summary>
        /// A literal slash sits before %MEDIA_POSITION%, so its value begins a PostScript name
        /// right after the manual-feed value.
        /// </summary>
        internal static string PpdTrayTemplate = "*InputSlot %TRAY_ID%/%TRAY_NAME%: \"<</ManualFeed %MANUAL_FEED%/%MEDIA_POSITION%>>setpagedevice\"\r\n";

        #endregion

        #region N-Up

        /// <summary>
        /// The FoomaticRIPOption line declares Nup as a command-line enum, so each option must pair
        /// with a FoomaticRIPOptionSetting line from the template.
        /// </summary>
        internal const string PpdNUpHeader = "*OpenUI *Nup/N-up Printing: PickOne\r\n" +
            "*FoomaticRIPOption Nup: enum CmdLine A\r\n" +
            "*OrderDependency: 200 AnySetup *Nup\r\n" +
            "*DefaultNup: %DEFAULT_OPTION% \r\n";


        /// <summary>
        /// Two lines per option: the first embeds a PostScript comment, where the literal %% is not
        /// a token, and the second gives the command-line value. %NUP_ID% appears three times, and
        /// every occurrence must be replaced.
        /// </summary>
        internal static string PpdNUpTemplate = "*Nup %NUP_ID%/%NUP_NAME%: \"%% FoomaticRIPOptionSetting: Nup=%NUP_ID%\"\r\n" +
            "*FoomaticRIPOptionSetting Nup=%NUP_ID%: \"%NUP_VALUE% \" \r\n";


        /// <summary>
        /// Same Foomatic pattern as N-up, at the same order value of 200.
        /// </summary>
        internal const string PpdNUpOrientationHeader = "*OpenUI *NupOrient/N-up Orientation: PickOne\r\n" +
            "*FoomaticRIPOption NupOrient: enum CmdLine A\r\n" +
            "*OrderDependency: 200 AnySetup *NupOrient\r\n" +
            "*DefaultNupOrient: %DEFAULT_OPTION% \r\n";


        /// <summary>
        /// Built like the N-up template; %ORIENTATION_ID% occurs three times.
        /// </summary>
        internal static string PpdNUpOrientationTemplate = "*NupOrient %ORIENTATION_ID%/%ORIENTATION_NAME%: \"%% FoomaticRIPOptionSetting: NupOrient=%ORIENTATION_ID%\"\r\n" +
        "*FoomaticRIPOptionSetting NupOrient=%ORIENTATION_ID%: \"%ORIENTATION_VALUE% \"\r\n";


        /// <summary>
        /// Order 31 puts the layout ahead of both Foomatic N-up entries at 200.
        /// </summary>
        internal const string PpdNUpLayoutHeader = "*OpenUI *NupLayout/N-up Layout: PickOne\r\n" +
            "*FoomaticRIPOption NupLayout: enum CmdLine A\r\n" +
            "*OrderDependency: 31 AnySetup *NupLayout\r\n" +
            "*DefaultNupLayout: %DEFAULT_OPTION% \r\n";

        /// <summary>
        /// %LAYOUT_NAME% appears twice and both take the same name.
        /// </summary>
        internal static string PpdNUpLayoutTemplate = "*NupLayout %LAYOUT_ID%/%LAYOUT_NAME%: \"<</ TSBPrivate(DSSC PRINT %LAYOUT_NAME% = %LAYOUT_VALUE%) >> setpagedevice\"\r\n" +
        "*End\r\n";

        #endregion

        #region Color

        /// <summary>
        /// Another Foomatic command-line enum, at order 120.
        /// </summary>
        internal const string PpdColorHeader = "*OpenUI *ColorMode/Color Mode: PickOne\r\n" +
            "*FoomaticRIPOption ColorMode: enum CmdLine A\r\n" +
            "*OrderDependency: 120 AnySetup *ColorMode\r\n" +
            "*DefaultColorMode: %DEFAULT_OPTION%  \r\n";

        /// <summary>
        /// Same two-line shape as the N-up template, with %COLOR_MODE_ID% in three places;
        /// DefaultColorMode must equal one of those IDs.
        /// </summary>
        internal static string PpdColorTemplate = "*ColorMode %COLOR_MODE_ID%/%COLOR_MODE_NAME%: \"%% FoomaticRIPOptionSetting: ColorMode=%COLOR_MODE_ID%\"\r\n" +
        "*FoomaticRIPOptionSetting ColorMode=%COLOR_MODE_ID%: \"%COLOR_MODE_VALUE% \"\r\n";

        #endregion

        #region Punch

        /// <summary>
        /// The header already writes a 0/Off option, so 0 is a valid default even if no template
        /// line is added.
        /// </summary>
        internal const string PpdPunchHeader = "*OpenUI *RIPunch/Punch: PickOne\r\n" +
            "*OrderDependency: 230 AnySetup *RIPunch\r\n" +
            "*DefaultRIPunch: %DEFAULT_OPTION%\r\n" +
            "*RIPunch 0/Off: \"<< /Punch 0 >> setpagedevice\"\r\n";

        /// <summary>
        /// The quoted PostScript spans two lines, so the entry must close with *End, which the
        /// template supplies. Each option emits Punch 2 with its own position and hole count.
        /// </summary>
        internal static string PpdPunchTemplate = "*RIPunch %PUNCH_ID%/%PUNCH_NAME%: \"<< /Punch 2\r\n" +
        "/PunchDetails << /Type 4 /Position %POSITION_ID% /NumHoles %HOLE_NUM% >> >> setpagedevice\"\r\n" +
        "*End\r\n";

        #endregion

        #region Staple

        /// <summary>
        /// As with punching, a built-in 0/Off option comes with the header; order 220 sends
        /// stapling just before punching.
        /// </summary>
        internal const string PpdStapleHeader = "*OpenUI *StapleLocation/Staple: PickOne\r\n" +
            "*OrderDependency: 220 AnySetup *StapleLocation\r\n" +
            "*DefaultStapleLocation: %DEFAULT_OPTION%\r\n" +
            "*StapleLocation 0/Off: \"<< /Staple 0 >> setpagedevice\"\r\n";

        /// <summary>
        /// A multi-line invocation closed by *End. Each option also turns on collation with aligned
        /// sets before stapling, and %STAPLE_ANGEL% and %STAPLE_POSITION% are the only tokens in
        /// the body.
        /// </summary>
        internal static string PpdStapleTemplate = "*StapleLocation %STAPLE_ID%/%STAPLE_NAME%: \"<<\r\n" +
        "/Collate true  /CollateDetails <</Type 6 /AlignSet true>>\r\n" +
        "/Staple 2  /StapleDetails << /Type 14 /Angle %STAPLE_ANGEL% /Position %STAPLE_POSITION% >>\r\n" +
        ">> setpagedevice\"\r\n" +
        "*End\r\n";

        #endregion

        #region Bind

        internal const string PpdBindHeader = "*%******************************************************************************************\r\n" +
            "*%                                          Binding                                       \r\n" +
            "*%******************************************************************************************\r\n" +
            "*Feature: JobBindAllDocuments\r\n" +
            "{\r\n" +
            "    *rcNameID: =IDS_PPD_JOBBINDING\r\n" +
            "    *DefaultOption: %DEFAULT_OPTION%\r\n\r\n" +
            "    *Option: None\r\n" +
            "    {\r\n\t\t*Name: \"None\"\r\n" +
            "        *PrintSchemaKeywordMap: \"None\"\r\n" +
            "    }\r\n";

        /// <summary>
        /// One *Option block per binding: the internal name becomes the option keyword,
        /// %BINDING_NAME% fills *Name and %BINDING_DISPLAY_NAME% fills *PrintSchemaKeywordMap. The
        /// header's default must equal None or one of the internal names.
        /// </summary>
        internal static string PpdBindTemplate = "    *Option: %BINDING_INTERNAL_NAME%\r\n    {\r\n\t\t*Name: %BINDING_NAME%\r\n        *PrintSchemaKeywordMap: %BINDING_DISPLAY_NAME%\r\n    }\r\n";

        #endregion
    }
}
