/*
 * Declares the managed view of the Windows Firewall COM objects the program uses. The policy
 * object exposes the current profile mask and the rule collection. The collection supports adding,
 * removing by name and enumeration. A single rule exposes its name, description, protocol, ports,
 * direction, interface types, enabled flag and action. Calls bind by vtable position, so each
 * interface lists its members in COM slot order, and dummy methods fill the slots of members left
 * out.
 */
namespace NetFwTypeLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;

    /// <summary>
    /// These values go to COM unchanged, so the implicit numbering must stay as it is: BLOCK is 0,
    /// ALLOW is 1 and MAX is 2.
    /// </summary>
    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_BLOCK,
        NET_FW_ACTION_ALLOW,
        NET_FW_ACTION_MAX
    }

    public enum NET_FW_RULE_DIRECTION_
    {
        /// <summary>
        /// Numbering starts at 1, so IN is 1 and OUT follows as 2; inserting a member here would
        /// shift OUT and everything after it.
        /// </summary>
        NET_FW_RULE_DIR_IN = 1,
        NET_FW_RULE_DIR_OUT,
        NET_FW_RULE_DIR_MAX
    }

    [Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
    [ComImport]
    public interface INetFwPolicy2
    {
        [DispId(1)]

        int CurrentProfileTypes { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }

        // Placeholders keeping the COM vtable slots of the members not used here.
        void _Gap1_1();
        void _Gap1_2();
        void _Gap1_3();
        void _Gap1_4();
        void _Gap1_5();
        void _Gap1_6();
        void _Gap1_7();
        void _Gap1_8();
        void _Gap1_9();
        void _Gap1_10();

        /// <summary>
        /// Rules is DispId 7 and follows CurrentProfileTypes at DispId 1; the ten gaps match two
        /// slots for each of the five DispIds between them. Deleting or reordering any gap would
        /// make this getter call the wrong method.
        /// </summary>
        [DispId(7)]

        INetFwRules Rules { [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            get; }
    }
    [Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
    [ComImport]
    public interface INetFwRules : IEnumerable
    {
        // Placeholders keeping the COM vtable slots of the members not used here.
        void _Gap1_1();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]

        void Add(
            [In][MarshalAs(UnmanagedType.Interface)] INetFwRule rule);
        /// <summary>
        /// Removal takes the rule's name, marshalled as a BSTR, not the rule object itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]

        void Remove(
            [In][MarshalAs(UnmanagedType.BStr)] string Name);
        void _Gap2_1();
        /// <summary>
        /// DispId -4 is the standard new-enum member. The custom marshaler wraps the returned COM
        /// enumerator as an IEnumerator so foreach can walk the rules, and new hides the plain
        /// IEnumerable method so this slot is the one called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Every gap group below is twice as long as the run of DispIds it skips, matching a getter
    /// slot and a setter slot for each skipped property.
    /// </summary>
    [Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2")]
    [ComImport]
    public interface INetFwRule
    {
        [DispId(1)]
        string Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(2)]

        string Description
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        // Placeholders keeping the COM vtable slots of the members not used here.
        void _Gap1_1();
        void _Gap1_2();
        void _Gap1_3();
        void _Gap1_4();
        /// <summary>
        /// DispIds 3 and 4 are skipped, hence the four gaps above.
        /// </summary>
        [DispId(5)]

        int Protocol { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [param: In]
            set; }
        /// <summary>
        /// Ports are given as text, so a single port is written as a string such as "3306".
        /// </summary>
        [DispId(6)]

        string LocalPorts
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// These eight gaps cover DispIds 7 to 10 before Direction at 11.
        /// </summary>
        void _Gap2_1();
        void _Gap2_2();
        void _Gap2_3();
        void _Gap2_4();
        void _Gap2_5();
        void _Gap2_6();
        void _Gap2_7();
        void _Gap2_8();
        [DispId(11)]

        NET_FW_RULE_DIRECTION_ Direction
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            [param: In]
            set;
        }
        /// <summary>
        /// These two gaps cover DispId 12.
        /// </summary>
        void _Gap3_1();
        void _Gap3_2();
        [DispId(13)]

        string InterfaceTypes
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(14)]

        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
            get; [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
            [param: In]
            set; }
        /// <summary>
        /// These six gaps cover DispIds 15 to 17 before Action at 18.
        /// </summary>
        void _Gap4_1();
        void _Gap4_2();
        void _Gap4_3();
        void _Gap4_4();
        void _Gap4_5();
        void _Gap4_6();
        [DispId(18)]

        NET_FW_ACTION_ Action { [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
            get; [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
            [param: In]
            set; }
    }
}
