/*
 * Adds the punch hole count to the base fields; PrinterProps.Clear zeroes it.
 */
using System;

namespace BeltaNor.DalroTo
{
    public class TPRIVATEDEVMODEEX2 : TPRIVATEDEVMODEEX
    {
        public Byte uPunchNumHoles;


    };
}
