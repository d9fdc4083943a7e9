/*
 * Shared constants for a device-mode record: a pair of packed signatures, size limits for text
 * fields, color, duplex and orientation codes, and flag sets for finishing capabilities and for
 * which extended fields are present. Every enum member except TP_EDF_MASK_EMPTY is a single power
 * of two, so members can be combined with | and tested with &.
 */
namespace BeltaNor.DalroTo
{
	public static class DEVMODEDEFINES
	{
		//Constants 
		public const uint DRIVER_VERSION = 0x0500;
		/// <summary>
		/// Packs four chars into one uint with the first char in the high byte, so stored
		/// little-endian the bytes come out as 'T','P','P','D'.
		/// </summary>
		public const uint TPDEVMODE_SIGNATURE = 'D' << 0x18 | 'P' << 0x10 | 'P' << 0x08 | 'T';
		/// <summary>
		/// Same packing; its little-endian bytes read 'T','P','E','X', so it differs from the plain
		/// signature only in the two high bytes.
		/// </summary>
		public const uint TPDEVMODE_SIGNATUREEX = 'X' << 0x18 | 'E' << 0x10 | 'P' << 0x08 | 'T';
		/// <summary>
		/// These four limits are 64, 32, 256 and 128.
		/// </summary>
		public const int TP_MAX_PIN_SIZE = 0x40;
		public const int TP_MAX_FAX_SIZE = 0x20;
		public const int TP_MAX_PTC_EMAIL_SIZE = 0x100;
		public const int TP_MAX_PTC_PASSWD_SIZE = 0x80;
		public const int DMCOLOR_MONOCHROME = 0x01;
		public const int DMCOLOR_COLOR = 0x02;
		/// <summary>
		/// Duplex codes start at 1 while orientation codes start at 0; DMDO values are steps 0 to
		/// 3, not degrees.
		/// </summary>
		public const int DMDUP_SIMPLEX = 1;
		public const int DMDUP_VERTICAL = 2;
		public const int DMDUP_HORIZONTAL = 3;
		public const int DMDO_DEFAULT = 0;
		public const int DMDO_90 = 1;
		public const int DMDO_180 = 2;
		public const int DMDO_270 = 3;
		/// <summary>
		/// These enums carry no [Flags] attribute, so ToString on a combined value prints a number
		/// instead of member names.
		/// </summary>
		public enum TPOG_CAPABILITY_DOCUMENTSTAPLE
		{
			CAPABILITY_DSTAPLE_TOPLEFT = 0x01,
			CAPABILITY_DSTAPLE_TOPRIGHT = 0x02,
			CAPABILITY_DSTAPLE_BOTTOMLEFT = 0x04,
			CAPABILITY_DSTAPLE_BOTTOMRIGHT = 0x08,
			CAPABILITY_DSTAPLE_DUALLEFT = 0x10,
			CAPABILITY_DSTAPLE_DUALRIGHT = 0x20,
			CAPABILITY_DSTAPLE_DUALTOP = 0x40,
			CAPABILITY_DSTAPLE_DUALBOTTOM = 0x80,
			CAPABILITY_DSTAPLE_SADDLESTICH = 0x0100
		};

		public enum TPOG_CAPABILITY_PUNCH
		{
			CAPABILITY_PUNCH_LEFTEDGE = 0x01,
			CAPABILITY_PUNCH_RIGHTEDGE = 0x02,
			CAPABILITY_PUNCH_TOPEDGE = 0x04,
			CAPABILITY_PUNCH_BOTTOMEDGE = 0x08
		};

		public enum TPOG_CAPABILITY_DOCUMENTBINDING
		{
			CAPABILITY_DBIND_BOTTOM = 0x01,
			CAPABILITY_DBIND_LEFT = 0x02,
			CAPABILITY_DBIND_RIGHT = 0x04,
			CAPABILITY_DBIND_TOP = 0x08,
			CAPABILITY_DBIND_BOOKLET = 0x10,
			CAPABILITY_DBIND_EDGESTICHBOTTOM = 0x20,
			CAPABILITY_DBIND_EDGESTICHLEFT = 0x40,
			CAPABILITY_DBIND_EDGESTICHRIGHT = 0x80,
			CAPABILITY_DBIND_EDGESTICHTOP = 0x0100,
			CAPABILITY_DBIND_FOLD = 0x0200,
			CAPABILITY_DBIND_JOGOFFSET = 0x0400,
			CAPABILITY_DBIND_TRIM = 0x0800,
			CAPABILITY_DBIND_BALE = 0x1000
		};

		public enum TPOG_REG_EXCAPABILITIES
		{
			FEATURE_ENABLED_SECUREPRINT = 0x01,
			FEATURE_ENABLED_NOT_USED = 0x02,
			FEATURE_ENABLED_PUNCHHOLES = 0x04,
			FEATURE_ENABLED_STAPLE = 0x08,
			FEATURE_ENABLED_BIND = 0x10,
			FEATURE_ENABLED_NUP = 0x20,
			FEATURE_ENABLED_STAPLEANGLE = 0x40,
			FEATURE_ENABLED_STAPLESHEETS = 0x80,
			FEATURE_ENABLED_BINDGUTTER = 0x0100,
			FEATURE_ENABLED_NUPDIR = 0x0200,
			FEATURE_ENABLED_PUNCH_NUM = 0x0400,
			FEATURE_ENABLED_PRINTASIMAGE = 0x0800
		};

		public enum TPE_EXT_DEVMOD_FIELD_MASK
		{
			/// <summary>
			/// With no bits set, (mask &amp; TP_EDF_MASK_EMPTY) is always zero, so test for this
			/// value with == rather than &amp;.
			/// </summary>
			TP_EDF_MASK_EMPTY = 0x00,
			TP_EDF_MASK_PIN = 0x01,
			TP_EDF_MASK_FAX = 0x02,
			TP_EDF_MASK_PUNCH = 0x04,
			TP_EDF_MASK_STAPLE = 0x08,
			TP_EDF_MASK_STAPLE_SHEETCAP = 0x10,
			TP_EDF_MASK_STAPLE_ANGLE = 0x20,
			TP_EDF_MASK_BINDING = 0x40,
			TP_EDF_MASK_BINDING_GUTTER = 0x80,
			TP_EDF_MASK_NUP_PAGEPERSHEET = 0x0100,
			TP_EDF_MASK_NUP_DIRECTION = 0x0200,
			TP_EDF_MASK_COMPRESSION = 0x0400,
			TP_EDF_MASK_PTCCREDENTIALS = 0x0800,
			TP_EDF_MASK_PUNCH_NUM = 0x1000,
			TP_EDF_MASK_PRINTASIMAGE = 0x2000
		};
	}
}
