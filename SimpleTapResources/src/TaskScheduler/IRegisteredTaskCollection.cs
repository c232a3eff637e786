using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

namespace TaskScheduler
{
    [ComImport, Guid("86627EB4-42A7-41E4-A4D9-AC33A72F2D52")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRegisteredTaskCollection : IEnumerable
    {
        int Count { [DispId(0x60020000)] get; }
        /// <summary>
        /// The index is marshalled as a VARIANT, so it is passed boxed as object.
        /// </summary>
        IRegisteredTask this[[In, MarshalAs(UnmanagedType.Struct)] object index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)]get; }

    }
}
