/*
 * A comparable version; ordering is all the updater needs, for example in Max.
 */
using System;

namespace MIVIRA.Launcher.Core.Versioning
{
    public interface IVersion : IComparable<IVersion>
    {
    }
}
