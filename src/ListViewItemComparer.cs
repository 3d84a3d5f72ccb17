/*
 * Orders ListView rows by one column for ListView.Sort. The caller sets SortColumn, SortOrder,
 * SortMode and the IP flag, assigns the comparer as ListViewItemSorter and sorts, and Compare
 * reads those settings on every call. Column 0 of two rows that both carry an ImageList is ordered
 * by image indices. Integer mode orders by numeric value, and every other case orders by text,
 * with IP addresses first turned into fixed-width hexadecimal when the flag is set. Descending
 * order negates each result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Net;

namespace eInventory
{
    public class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// DateTime has no branch of its own in Compare, so it falls through to the text
        /// comparison.
        /// </summary>
        public enum ComparerMode
        {
            String,
            Integer,
            DateTime
        }

        /// <summary>
        /// With column -1, every comparison returns 0 until SortColumn is set. Mode starts as
        /// String and IPAddressFlag as false, their default values.
        /// </summary>
        public ListViewItemComparer()
        {
            // Initialize the column to '-1' (no column).//
            nColumn = -1;
            Order = SortOrder.Ascending;
        }

        // Gets or sets the number of the column to which to apply the sorting operation.//
        public int SortColumn
        {
            set
            {
                nColumn = value;
            }
            get
            {
                return nColumn;
            }
        }

        // Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').//
        public System.Windows.Forms.SortOrder SortOrder
        {
            set
            {
                Order = value;
            }
            get
            {
                return Order;
            }
        }

        public ComparerMode SortMode
        {
            set
            {
                this.Mode = value;
            }
            get
            {
                return this.Mode;
            }
        }

        /// <summary>
        /// Write-only. Compare reads the flag only in the text branch, so Integer mode and the
        /// image branch ignore it.
        /// </summary>
        public bool setIPAddressFlag
        {
            set
            {
                this.IPAddressFlag = value;
            }
        }

        // Return the result of the comparison. "Ascending" ensures ascending order, "Descending" (obviously) descending.//
        public int Compare(object x, object y)
        {
            // Every setting is read at call time, so changing them between sorts needs no new
            // comparer.
            if (nColumn != -1)
            {
                int compareResult = 0;

                ListViewItem listViewX = (System.Windows.Forms.ListViewItem)x;
                ListViewItem listViewY = (System.Windows.Forms.ListViewItem)y;

                //ステートImageの存在のチェック、check/uncheckのImage//
                if (nColumn == 0 && listViewX.ImageList != null && listViewY.ImageList != null)
                {
                    // In ascending order, rows without a state image come first; two such rows tie
                    // and fall through to the image index.
                    if (listViewX.StateImageIndex < 0 && listViewY.StateImageIndex < 0)
                    {
                        compareResult = 0;
                    }
                    else if (listViewX.StateImageIndex < 0)
                    {
                        compareResult = -1;
                    }
                    else if (listViewY.StateImageIndex < 0)
                    {
                        compareResult = 1;
                    }
                    else
                    {
                        // Both state indices are present here and are compared through their
                        // string forms.
                        compareResult = string.Compare(listViewX.StateImageIndex.ToString(), listViewY.StateImageIndex.ToString());
                    }

                    // The image index decides only when the state images tie.
                    if (compareResult == 0)
                    {
                        if (listViewX.ImageIndex < 0 && listViewY.ImageIndex < 0)
                        {
                            compareResult = 0;
                        }
                        else if (listViewX.ImageIndex < 0)
                        {
                            compareResult = -1;
                        }
                        else if (listViewY.ImageIndex < 0)
                        {
                            compareResult = 1;
                        }
                        else
                        {
                            compareResult = string.Compare(listViewX.ImageIndex.ToString(), listViewY.ImageIndex.ToString());
                        }
                    }
                }
                else if (Mode == ComparerMode.Integer)
                {
                    string x1 = string.Empty;
                    string y1 = string.Empty;

                    // An empty cell, or a row too short to have the column, counts as -1.
                    if (nColumn >= listViewX.SubItems.Count || listViewX.SubItems[nColumn].Text == "")
                    {
                        // An empty or missing cell counts as -1, so blanks sort before 0 in
                        // ascending order.
                        x1 = "-1";
                    }
                    else
                    {
                        x1 = listViewX.SubItems[nColumn].Text;

                        // Strips separators and units so the display text parses, for example
                        // "1,024 MByte" becomes "1024". Text that is still not a number makes
                        // double.Parse throw out of the sort.
                        x1 = x1.Replace(",", "");
                        x1 = x1.Replace("MByte", "");
                        x1 = x1.Replace("GByte", "");
                        x1 = x1.Replace(" ", "");
                    }

                    if (nColumn >= listViewY.SubItems.Count || listViewY.SubItems[nColumn].Text == "")
                    {
                        y1 = "-1";
                    }
                    else
                    {
                        y1 = listViewY.SubItems[nColumn].Text;

                        y1 = y1.Replace(",", "");
                        y1 = y1.Replace("MByte", "");
                        y1 = y1.Replace("GByte", "");
                        y1 = y1.Replace(" ", "");

                    }

                    // Only the sign of the difference is used; for example, 100 against 250 gives
                    // -150, so the result is -1.
                    double result = double.Parse(x1) - double.Parse(y1);
                    if (result>0)
                    {
                        compareResult = 1;
                    }
                    else if(result == 0)
                    {
                        compareResult = 0;
                    }
                    else if (result < 0)
                    {
                        compareResult = -1;
                    }
                }
                else if (nColumn < listViewX.SubItems.Count)
                {
                    // This text branch is reached only when the first row has the column.
                    if (nColumn < listViewY.SubItems.Count)
                    {
                        string strX = string.Empty;
                        string strY = string.Empty;
                        IPAddress ipX;
                        if (IPAddressFlag && IPAddress.TryParse(listViewX.SubItems[nColumn].Text, out ipX))
                        {
                            strX = BitConverter.ToString(ipX.GetAddressBytes());
                        }
                        else
                        {
                            strX = listViewX.SubItems[nColumn].Text;
                        }

                        IPAddress ipY;
                        if (IPAddressFlag && IPAddress.TryParse(listViewY.SubItems[nColumn].Text, out ipY))
                        {
                            strY = BitConverter.ToString(ipY.GetAddressBytes());
                        }
                        else
                        {
                            strY = listViewY.SubItems[nColumn].Text;
                        }

                        compareResult = string.Compare(strX, strY);
                    }
                    else
                    {
                        // An item that has the column sorts after one missing it.
                        compareResult = 1;
                    }
                }
                else if (nColumn < listViewY.SubItems.Count)
                {
                    // A row missing the column sorts before one that has it; rows that both lack
                    // it tie below.
                    compareResult = -1;
                }
                else
                {
                    compareResult = 0;
                }

                // The result so far is ascending; only the direction is applied here.
                if (Order == SortOrder.Ascending)
                {
                    // Ascending sort is selected, return normal result of compare operation //
                    return compareResult;
                }
                else if (Order == SortOrder.Descending)
                {
                    // Descending sort is selected, return negative result of compare operation //
                    return (-compareResult);
                }
            }

            // Also reached when Order is None, so that order treats all rows as equal.
            return 0; //no column//
        }

        /// <summary>
        /// -1 means no column has been chosen.
        /// </summary>
        private int nColumn; //SortColumn//
        private SortOrder Order;//Sort Order//
        private ComparerMode Mode;
        private bool IPAddressFlag;
    }

    
}
