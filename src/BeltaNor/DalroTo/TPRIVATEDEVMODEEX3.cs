/*
 * Adds the print-as-image flag; this is the type PrinterProps holds.
 */
using System;

namespace BeltaNor.DalroTo
{
    public class TPRIVATEDEVMODEEX3 : TPRIVATEDEVMODEEX2
    {
        public Byte uPrintAsImage;

    };
}
