/*
 * Orders ListView rows by the text of one chosen column. Ties are broken by the remaining columns,
 * from left to right.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace GalbeMex.Core
{
    public class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// column must be below both items' SubItems count, or the indexer throws.
        /// </summary>
        private int column;

        public ListViewItemComparer()
        {
            column = 0;
        }
        public ListViewItemComparer(int argColumn)
        {
            column = argColumn;
        }
        /// <summary>
        /// Rows ("b","1") and ("a","1") with column 1 tie on "1", so the loop compares column 0,
        /// and "b" against "a" returns a positive value. Non-ListViewItem arguments make the casts
        /// throw.
        /// </summary>
        public int Compare(object x, object y)
        {
            ListViewItem l1 = (ListViewItem)x;
            ListViewItem l2 = (ListViewItem)y;
            int result = -1;

            result = String.Compare(l1.SubItems[column].Text,
                                    l2.SubItems[column].Text);
            // The shorter row's subitem count bounds the loop, so both orders compare the same
            // columns.
            int sharedCount = Math.Min(l1.SubItems.Count, l2.SubItems.Count);
            // The loop stops at the first column that differs.
            for (int counter = 0; result == 0 && counter < sharedCount; counter++)
            {
                if( counter != column)
                    result = String.Compare(l1.SubItems[counter].Text,
                                            l2.SubItems[counter].Text);
            }
            return result;
        }
    }
}
