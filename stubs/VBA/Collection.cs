// Compile stand-in for the interop assembly of the VBA type library (Interop.VBA, msvbvm60),
// which cannot be had here. It holds only the members that
// RENRILIO.Service.BAPI.Utilities.VBCollection implements; nothing here is a COM type.
using System.Collections;
using System.Runtime.InteropServices;

namespace VBA
{
    public interface _Collection : IEnumerable
    {
        object Item(ref object Index);

        void Add(ref object Item, [Optional] ref object Key, [Optional] ref object Before, [Optional] ref object After);

        int Count();

        void Remove(ref object Index);

        new IEnumerator GetEnumerator();
    }

    public interface Collection : _Collection
    {
    }
}
