/*
 * Names 41 consecutive integer values, 0 to 40: five single states, then 36 combinations.
 */
using System.Windows.Forms;

namespace Fennovik.Mobile.DiverMobile.Control
{
    public enum ListviewImageIndex
    {
        Error,
        Ok,
        Process,
        Skipped,
        Blank,
        /// <summary>
        /// Values follow declaration order, so G1B1C1 is 5 and G4B3C3 is 40; inserting or
        /// reordering members shifts every later value.
        /// </summary>
        G1B1C1,
        G1B1C2,
        G1B1C3,
        G1B2C1,
        G1B2C2,
        G1B2C3,
        G1B3C1,
        G1B3C2,
        G1B3C3,
        G2B1C1,
        G2B1C2,
        G2B1C3,
        G2B2C1,
        G2B2C2,
        G2B2C3,
        G2B3C1,
        G2B3C2,
        G2B3C3,
        G3B1C1,
        G3B1C2,
        G3B1C3,
        G3B2C1,
        G3B2C2,
        G3B2C3,
        G3B3C1,
        G3B3C2,
        G3B3C3,
        G4B1C1,
        G4B1C2,
        G4B1C3,
        G4B2C1,
        G4B2C2,
        G4B2C3,
        G4B3C1,
        G4B3C2,
        G4B3C3
    }
}
