/*
 * Holds extended device-mode fields as a plain class: a signature, a size and a dwFields bitmask,
 * a punch setting, nested stapling, binding and n-up structs, byte buffers allocated with each
 * instance, and compression values. PrinterProps fills the punch, stapling, binding and n-up
 * members.
 */
using System;

namespace BeltaNor.DalroTo
{
    public class TPRIVATEDEVMODEEX
    {
        public uint dwPrivExDATA;
        public uint dwSize;
        public uint dwFields;
        public Byte uPunching;

        /// <summary>
        /// These are structs held in fields, so PrinterProps can assign their members in place;
        /// turning them into properties would make those assignments fail to compile.
        /// </summary>
        public struct STAPLING
        {
            public Byte uDocStaple;
            public uint dwSheetCapacity;
            public short uAngle;
        }
        public STAPLING stapling;

        public struct BINDING
        {
            public Byte uDocumentBinding;
            public uint dwBindingGutter;
        }
        public BINDING binding;

        public struct NUP
        {
            public Byte uPresentationDirection;
            public Byte uSheetsPerPage;
        }
        public NUP nup;

        public Byte[] arrPIN = new Byte[64];
        public Byte[] lpszFax = new Byte[32];
        public Byte[] lpszPTCEmail = new Byte[256];
        public Byte[] arrPTCPasswd = new Byte[128];

        public uint dwCompressionRule_0;
        public uint dwCompressionRule_1;
        public uint dwCompressionRule_2;
        public uint dwCompressionRule_3;
        public uint dwBitmapDPIReduction;

    };
}
