/*
 * Exposes one static VersionNumber, 1.3 revision 10 build 12121632; the abstract type itself
 * cannot be instantiated.
 */
using System;

namespace EVDAFEN
{
    public abstract class BuildVersion
    {
        protected BuildVersion()
        {
        }

        public static readonly VersionNumber Version = new VersionNumber
        {
            Major      = 1,
            Minor      = 3,
            Revision   = 10,
            Build      = 12121632
        };
    }
}
