using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace PelriRia.ExchangeUtils.SnapInLib {
    public enum BaseCodes {
        /// <summary>
        /// Message bases are positive and count up from each base; HDM_FIRST plus 5 gives 0x1205
        /// for HDM_LAYOUT.
        /// </summary>
        LVM_FIRST = 0x1000,     // ListView messages
        TV_FIRST = 0x1100,      // TreeView messages
        HDM_FIRST = 0x1200,     // Header messages
        TCM_FIRST = 0x1300,     // Tab control messages
        PGM_FIRST = 0x1400,     // Pager control messages
        ECM_FIRST = 0x1500,     // Edit control messages
        BCM_FIRST = 0x1600,     // Button control messages
        CBM_FIRST = 0x1700,     // Combobox control messages
        CCM_FIRST = 0x2000,     // Common control shared messages

        /// <summary>
        /// Notification bases are zero or negative and count down, so notification codes are
        /// negative ints.
        /// </summary>
        NM_FIRST = 0x0000,      // Generic to all controls
        /// <summary>
        /// Written as subtractions so the enum holds signed values; LVN_FIRST is -100.
        /// </summary>
        LVN_FIRST = 0 - 100,     // ListView notifications
        HDN_FIRST = 0 - 300,     // Header notifications
    }
	
    /// <summary>
    /// The HDHITTESTINFO structure contains information about a hit test.
    /// </summary>
    //typedef struct _HD_HITTESTINFO {
    //    POINT pt; //in 
    //    UINT flags;  //out 
    //    int iItem; //out 
    //} HD_HITTESTINFO;
    public struct HDHITTESTINFO
    {
        /// <summary>
        /// The fields are read and written in this declared order.
        /// </summary>
        public int x;
        public int y;
        public uint flags;
        public int iItem;
    }

    /// <summary>
    /// The HDITEM structure contains information about an item in a header control.
    /// </summary>
    //typedef struct _HD_ITEM { 
    //    UINT mask; 
    //    int  cxy; 
    //    LPTSTR  pszText; 
    //    HBITMAP  hbm; 
    //    int  cchTextMax; 
    //    int  fmt; 
    //    LPARAM  lParam; 
    //    int  iImage;        // index of bitmap in column image list 
    //    int  iOrder;        // where to draw this item 
    //    UINT type;          // [in] filter type (defined what pvFilter is a pointer to)
    //    void *pvFilter;     // [in] fillter obejct
    //} HDITEM, *LPHDITEM;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct HDITEM
    {
        /// <summary>
        /// The control reads only the fields whose HDI_ bits are set here; the other fields can
        /// hold anything.
        /// </summary>
        public W32_HDI mask;
        public int cxy;

        /// <summary>
        /// Marshalled as a wide string, so this struct goes with the W message variants such as
        /// HDM_GETITEMW and HDM_SETITEMW.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszText;
        public IntPtr hbm;
        /// <summary>
        /// When text is read back, this is the size of the caller's buffer in characters.
        /// </summary>
        public int cchTextMax;
        public W32_HDF fmt;
        public IntPtr lParam;
        public int iImage;
        public int iOrder;
        public uint type;       //[in] filter type (defined what pvFilter is a pointer to)
        public IntPtr pvFilter; //[in] fillter obejct
    }

    /// <summary>
    /// The HDLAYOUT structure contains information used to set the 
    /// size and position of a header control within a rectangle.
    /// </summary>
    //typedef struct _HD_LAYOUT { 
    //    RECT *prc; 
    //    WINDOWPOS *pwpos; 
    //} HDLAYOUT, *LPHDLAYOUT;
    public struct HDLAYOUT
    {
        /// <summary>
        /// Both are raw pointers, so the RECT and WINDOWPOS they point to must be allocated and
        /// freed by the caller, outside managed memory.
        /// </summary>
        public IntPtr prc;
        public IntPtr pwpos;
    }

    /// <summary>
    /// Specifies the filter data type which may contain number, string or date
    /// </summary>
    public enum LVFDataType {
        String = 0,
        Number = 1,
        Date = 2
    }
    /// <summary>
    /// Specifies the filter object type
    /// </summary>
    public enum LVFFilterType {
        Equal = 0,
        NotEqual = 1,
        Greater = 2,
        GreaterEqual = 3,
        Less = 4,
        LessEqual = 5,
    }

    /// <summary>
    /// The LVITEM structure specifies or receives the attributes of an item in a list-view control.
    /// It is also used to send or receive information about list-view items.
    /// </summary>
    //typedef struct tagLVITEM
    //{
    //  UINT      mask; 
    //  int       iItem; 
    //  int       iSubItem; 
    //  UINT      state; 
    //  UINT      stateMask; 
    //  LPTSTR    pszText; 
    //  int       cchTextMax; 
    //  int       iImage; 
    //  LPARAM    lParam; 
    //  int       iIndent; 
    //  *** _WIN32_IE_ >= 0x0300 
    //  int       iGroupId;
    //  UINT      cColumns; // tile view columns 
    //  PUINT     puColumns; 
    //  *** 
    //} LVITEM, *LPLVITEM, *LPLVITEM;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct LVITEM
    {
        /// <summary>
        /// Only the fields flagged in this mask are read or filled in.
        /// </summary>
        public W32_LVIF mask;
        public int iItem;
        public int iSubItem;
        public uint state;
        public uint stateMask;

        /// <summary>
        /// Wide string, so this struct goes with the W list-view messages.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszText;
        public int cchTextMax;
        public int iImage;
        public IntPtr lParam;
        public int iIndent;
        public int iGroupId;
        public int cColumns;
        public IntPtr puColumns;
    }

    /// <summary>
    /// Contains information about a custom draw operation.
    /// </summary>
    /// <remarks>
    /// Shell universal data types: http://msdn.microsoft.com/en-us/library/ms647831.aspx
    /// NMHDR : VOID FAR * 
    /// </remarks>
    //typedef struct tagNMCUSTOMDRAW {
    //    NMHDR hdr;
    //    DWORD dwDrawStage;
    //    HDC hdc;
    //    RECT rc;
    //    DWORD_PTR dwItemSpec;
    //    UINT uItemState;
    //    LPARAM lItemlParam;
    //} NMCUSTOMDRAW, *LPNMCUSTOMDRAW;
    public struct NMCUSTOMDRAW
    {
        public NMHDR hdr;
        public int dwDrawStage;
        public IntPtr hdc;
        public RECT rc;
        public IntPtr dwItemSpec;
        public int uItemState;
        public IntPtr lItemlParam;
    }

    /// <summary>
    /// The NMHDR structure contains information about a notification message.
    /// </summary>
    //typedef struct tagNMHDR { 
    //    HWND hwndFrom; 
    //    UINT idFrom; 
    //    UINT code;
    //} NMHDR, *LPNMHDR;
    public struct NMHDR
    {
        public IntPtr hwndFrom;
        /// <summary>
        /// Declared as IntPtr so it is 4 bytes in a 32-bit process and 8 bytes in a 64-bit one;
        /// this moves the offsets of every field after it.
        /// </summary>
        public IntPtr idFrom;
        /// <summary>
        /// Holds negative values for notifications, which compare directly with W32_HDN members.
        /// </summary>
        public int code;
    }

    /// <summary>
    /// An NMHEADER structure contains information about a header control notification.
    /// </summary>
    //typedef struct _NMHEADER { 
    //    NMHDR hdr; 
    //    int iItem; 
    //    int iButton; 
    //    HDITEM *pitem; 
    //} NMHEADER, FAR* LPNMHEADER;
    public struct NMHEADER {
        public NMHDR hdr;
        public int iItem;
        public int iButton;
        public IntPtr pitem;
    }
	
    /// <summary>
    /// The RECT structure defines a rectangle by the coordinates of its upper-left 
    /// and lower-right corners.
    /// </summary>
    //typedef struct _RECT { 
    //    LONG left; 
    //    LONG top; 
    //    LONG right; 
    //    LONG bottom; 
    //} RECT;
    public struct RECT
    {
        /// <summary>
        /// 32-bit ints, so the size is 16 bytes in both 32-bit and 64-bit processes.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public enum W32_HDF : int
    {
        HDF_LEFT = 0x0000,
        HDF_RIGHT = 0x0001,
        HDF_CENTER = 0x0002,
        /// <summary>
        /// Covers both alignment bits; HDF_LEFT is zero, so a left-aligned value is found by
        /// masking with this and comparing to zero.
        /// </summary>
        HDF_JUSTIFYMASK = 0x0003,
        /// <summary>
        /// 0xFFFF ^ 0x0003 = 0xFFFC; ANDing fmt with this clears the alignment before a new one is
        /// set.
        /// </summary>
        HDF_NOJUSTIFY = (0xFFFF) ^ HDF_JUSTIFYMASK,

        HDF_RTLREADING = 0x0004,
        HDF_SORTDOWN = 0x0200,
        HDF_SORTUP = 0x0400,
        /// <summary>
        /// 0x0200 | 0x0400 = 0x0600.
        /// </summary>
        HDF_SORTED = (HDF_SORTDOWN | HDF_SORTUP),
        /// <summary>
        /// 0xFFFF ^ 0x0600 = 0xF9FF; ANDing with this removes both sort arrows.
        /// </summary>
        HDF_NOSORT = (0xFFFF) ^ HDF_SORTED,

        HDF_IMAGE = 0x0800,
        HDF_BITMAP_ON_RIGHT = 0x1000,
        HDF_BITMAP = 0x2000,
        HDF_STRING = 0x4000,
        HDF_OWNERDRAW = 0x8000,
    }

    public enum W32_HDFT : int
    {
        HDFT_ISSTRING = 0x0000,
        HDFT_ISNUMBER = 0x0001,
        /// <summary>
        /// A flag bit that is combined with one of the type values above it.
        /// </summary>
        HDFT_HASNOVALUE = 0x8000,
    }

    public enum W32_HDI : int
    {
        HDI_WIDTH = 0x0001,
        /// <summary>
        /// Same bit as HDI_WIDTH, because cxy holds either the width or the height.
        /// </summary>
        HDI_HEIGHT = HDI_WIDTH,
        HDI_TEXT = 0x0002,
        HDI_FORMAT = 0x0004,
        HDI_LPARAM = 0x0008,
        HDI_BITMAP = 0x0010,
        HDI_IMAGE = 0x0020,
        HDI_DI_SETITEM = 0x0040,
        HDI_ORDER = 0x0080,
        HDI_FILTER = 0x0100,
    }

    public enum W32_HDM : int
    {
        /// <summary>
        /// All message values below are offsets from 0x1200.
        /// </summary>
        HDM_FIRST = (int)BaseCodes.HDM_FIRST,

        [Description("Determines the number items in a header control.")]
        HDM_GETITEMCOUNT = HDM_FIRST + 0,

        [Description("Inserts a new item in a header control, and returns the index of the new item.")]
        HDM_INSERTITEMA = HDM_FIRST + 1,

        [Description("Deletes an item from a header control.")]
        HDM_DELETEITEM = HDM_FIRST + 2,

        [Description("Retrieves information about an item in a header control.")]
        HDM_GETITEMA = HDM_FIRST + 3,

        [Description("Sets the attributes of the specified item in a header control.")]
        HDM_SETITEMA = HDM_FIRST + 4,

        [Description("Retrieves the required size and position of a header control within a rectangle.")]
        HDM_LAYOUT = HDM_FIRST + 5,

        [Description("Determines which part of a header control, if any, lies at a specified position.")]
        HDM_HITTEST = HDM_FIRST + 6,

        [Description("Retrieves the bounding rectangle of a given item in a header control.")]
        HDM_GETITEMRECT = HDM_FIRST + 7,

        [Description("Sets the image list for a header control.")]
        HDM_SETIMAGELIST = HDM_FIRST + 8,

        [Description("Retrieves the handle to the image list being used by a header control.")]
        HDM_GETIMAGELIST = HDM_FIRST + 9,

        [Description("Inserts a new item in a header control, and returns the index of the new item.")]
        HDM_INSERTITEMW = HDM_FIRST + 10,

        [Description("Retrieves information about an item in a header control.")]
        HDM_GETITEMW = HDM_FIRST + 3 + 8,

        [Description("Sets the attributes of the specified item in a header control.")]
        HDM_SETITEMW = HDM_FIRST + 4 + 8,

        [Description("Retrieves the left-to-right order of items in a header control.")]
        HDM_ORDERTOINDEX = HDM_FIRST + 15,

        [Description("Creates a transparent version of an item's image within the list, that can be used as a drag image.")]
        HDM_CREATEDRAGIMAGE = HDM_FIRST + 16,

        [Description("Retrieves the current left-to-right order of items in a header control.")]
        HDM_GETORDERARRAY = HDM_FIRST + 17,

        [Description("Sets the left-to-right order of items in a header control.")]
        HDM_SETORDERARRAY = HDM_FIRST + 18,

        [Description("Sets a value for the divider between the items that indicates the items are over a divider.")]
        HDM_SETHOTDIVIDER = HDM_FIRST + 19,

        [Description("Sets the size of the margins used to display bitmaps in header items.")]
        HDM_SETBITMAPMARGIN = HDM_FIRST + 20,

        [Description("Retrieves the size of the margins used to display bitmaps in header items.")]
        HDM_GETBITMAPMARGIN = HDM_FIRST + 21,

        [Description("Sets a delay between the time the filter changes and the time the filter change notification is sent.")]
        HDM_SETFILTERCHANGETIMEOUT = HDM_FIRST + 22,

        [Description("Starts an edit operation on the filter control for a header item.")]
        HDM_EDITFILTER = HDM_FIRST + 23,

        [Description("Deletes the filter control for a header item.")]
        HDM_CLEARFILTER = HDM_FIRST + 24,
    }

    public enum W32_HDN : int
    {
        /// <summary>
        /// Notification values here go down from -300.
        /// </summary>
        HDN_FIRST = (int)BaseCodes.HDN_FIRST,

        [Description("Item change is about to occur.")]
        HDN_ITEMCHANGINGA = HDN_FIRST - 0,

        /// <summary>
        /// Each W notification is its A value minus 20; HDN_ITEMCHANGINGW is -320.
        /// </summary>
        [Description("Item change is about to occur.")]
        HDN_ITEMCHANGINGW = HDN_FIRST - 20,

        [Description("The width or height or position of an item changed.")]
        HDN_ITEMCHANGEDA = HDN_FIRST - 1,

        [Description("The width or height or position of an item changed.")]
        HDN_ITEMCHANGEDW = HDN_FIRST - 21,

        [Description("User clicked on an item's button.")]
        HDN_ITEMCLICKA = HDN_FIRST - 2,

        [Description("User clicked on an item's button.")]
        HDN_ITEMCLICKW = HDN_FIRST - 22,

        [Description("User double clicked on an item's button.")]
        HDN_ITEMDBLCLICKA = HDN_FIRST - 3,

        [Description("User double clicked on an item's button.")]
        HDN_ITEMDBLCLICKW = HDN_FIRST - 23,

        [Description("User double clicked on the divider between items, asking for optimal fit of item on the left divider.")]
        HDN_DIVIDERDBLCLICKA = HDN_FIRST - 5,

        [Description("User double clicked on the divider between items, asking for optimal fit of item on the left divider.")]
        HDN_DIVIDERDBLCLICKW = HDN_FIRST - 25,

        [Description("Sent before user begins tracking the width or height of an item. Return non-zero to disallow this.")]
        HDN_BEGINTRACKA = HDN_FIRST - 6,

        [Description("Sent before user begins tracking the width or height of an item. Return non-zero to disallow this.")]
        HDN_BEGINTRACKW = HDN_FIRST - 26,

        [Description("User stopped dragging a divider and the control will size the item by the pixel amount it moved")]
        HDN_ENDTRACKA = HDN_FIRST - 7,

        [Description("User stopped dragging a divider and the control will size the item by the pixel amount it moved")]
        HDN_ENDTRACKW = HDN_FIRST - 27,

        [Description("Continuous notification sent multiple times as user tracks the width or height of item. This notification is sent in a parent windows WM_NOTIFY message")]
        HDN_TRACKA = HDN_FIRST - 8,

        [Description("Continuous notification sent multiple times as user tracks the width or height of item. This notification is sent in a parent windows WM_NOTIFY message")]
        HDN_TRACKW = HDN_FIRST - 28,

        [Description("When in owner draw mode, the header control sends this message before it needs to determine the display information for a header item.")]
        HDN_GETDISPINFOA = HDN_FIRST - 9,

        [Description("When in owner draw mode, the header control sends this message before it needs to determine the display information for a header item.")]
        HDN_GETDISPINFOW = HDN_FIRST - 29,

        [Description("Sent when the begins dragging a divider")]
        HDN_BEGINDRAG = HDN_FIRST - 10,

        [Description("Sent when the user releases a divider")]
        HDN_ENDDRAG = HDN_FIRST - 11,

        [Description("Sent when the filter of the item changes.")]
        HDN_FILTERCHANGE = HDN_FIRST - 12,

        [Description("Sent when a filter button is clicked.")]
        HDN_FILTERBTNCLICK = HDN_FIRST - 13,
    }

    public enum W32_HDS : int
    {
        /// <summary>
        /// The value is zero, so this style is present when no other direction bit is set; it
        /// cannot be tested with a bitwise AND.
        /// </summary>
        [Description("Creates a horizontal header control that displays column headings for a normal list-view control or "
            + "for a visible column in report view of a custom list-view control.")]
        HDS_HORZ = 0x0000,

        [Description("Creates a header control having one or more buttons that can be clicked by the user. "
            + "An application should use this style if the user can change the order of the columns by dragging the buttons. "
            + "An application can avoid the use of buttons by not using this style or by handling the HDN_BEGINDRAG notification.")]
        HDS_BUTTONS = 0x0002,

        [Description("Causes the header control to send NM_HOVER and NM_LEAVE notifications to the parent window.")]
        HDS_HOTTRACK = 0x0004,

        [Description("Enables the dragging of header items.")]
        HDS_DRAGDROP = 0x0040,

        [Description("Display full window contents while dragging")]
        HDS_FULLDRAG = 0x0080,

        [Description("Enables the display of a colored bar under the header that can be used to create per column filters.")]
        HDS_FILTERBAR = 0x0100,

        [Description("Creates a header control that does not display, but occupies space usually occupied by a header control.")]
        HDS_HIDDEN = 0x0008,
    }

    public enum W32_HHT : int
    {
        [Description("The position is not over a header item.")]
        HHT_NOWHERE = 1,
        [Description("The position is over a header item.")]
        HHT_ONHEADER = 2,
        [Description("The position is on the divider between two header items or at the beginning "
            + "or end of the header control.")]
        HHT_ONDIVIDER = 4,
        [Description("The position is on a divider that has a special double-click action associated with it. "
            + "This action is to size the preceding item to its maximum item width.")]
        HHT_ONDIVOPEN = 8,
        [Description("The position is over a header filter.")]
        HHT_ONFILTER = 16,
        [Description("The position is over a header filter button.")]
        HHT_ONFILTERBUTTON = 32,
        [Description("To the right of the last item.")]
        HHT_ABOVE = 256,
        [Description("Below the header control and is contained within the control's window.")]
        HHT_BELOW = 512,
        [Description("To the right of the header control's rightmost edge.")]
        HHT_TORIGHT = 1024,
        [Description("To the right of the header control's leftmost edge.")]
        HHT_TOLEFT = 2048,
    }

    //#define LVIF_TEXT               0x00000001 
    //#define LVIF_IMAGE              0x00000002 
    //#define LVIF_PARAM              0x00000004 
    //#define LVIF_STATE              0x00000008 
    //#define LVIF_INDENT             0x00000010
    public enum W32_LVIF : int {
        LVIF_TEXT = 0x00000001,
        LVIF_IMAGE = 0x00000002,
        LVIF_PARAM = 0x00000004,
        LVIF_STATE = 0x00000008,
        LVIF_INDENT = 0x00000010,
        LVIF_NORECOMPUTE = 0x00000800,
    }

    //#define LVIR_BOUNDS             0 
    //#define LVIR_ICON               1 
    //#define LVIR_LABEL              2 
    //#define LVIR_SELECTBOUNDS       3 
    public enum W32_LVIR : int {
        LVIR_BOUNDS = 0,
        LVIR_ICON = 1,
        LVIR_LABEL = 2,
        LVIR_SELECTBOUNDS = 3,
    }

    //#define LVIS_FOCUSED            0x0001
    //#define LVIS_SELECTED           0x0002
    //#define LVIS_CUT                0x0004
    //#define LVIS_DROPHILITED        0x0008
    //#define LVIS_GLOW               0x0010
    //#define LVIS_ACTIVATING         0x0020
    //#define LVIS_OVERLAYMASK        0x0F00
    //#define LVIS_STATEIMAGEMASK     0xF000
    public enum W32_LVIS :int {
        LVIS_FOCUSED = 0x0001,
        LVIS_SELECTED = 0x0002,
        LVIS_CUT = 0x0004,
        LVIS_DROPHILITED = 0x0008,
        LVIS_ACTIVATING = 0x0020,
        /// <summary>
        /// The overlay image index is stored in bits 8 to 11; overlay 1 is 0x0100.
        /// </summary>
        LVIS_OVERLAYMASK = 0x0F00,
        /// <summary>
        /// The state image index is stored in bits 12 to 15; index 2 is 0x2000.
        /// </summary>
        LVIS_STATEIMAGEMASK = 0xF000,
    }
}
