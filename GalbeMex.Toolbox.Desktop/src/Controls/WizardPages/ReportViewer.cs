/*
 * Shows report progress in a four-column details list. Each report becomes a list view group whose
 * key is its Guid, and each row becomes an item whose Name is its row Guid, so later UpdateReport
 * calls find both by key and overwrite their texts. Clear empties items and groups alike.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages
{
  /// <summary>
  /// Lists the rows of the reports it is given, one group a report: description, status, percent
  /// and messages. A report given again updates its rows in place.
  /// </summary>
  public class ReportViewer : UserControl
  {
    private ListView listView = new ListView();

    public ReportViewer()
    {
      listView.Dock = DockStyle.Fill;
      listView.View = View.Details;
      listView.FullRowSelect = true;
      listView.Columns.Add("Leírás", 260);
      listView.Columns.Add("Állapot", 80);
      listView.Columns.Add("%", 50);
      listView.Columns.Add("Üzenetek", 400);
      Controls.Add(listView);
    }

    public void Clear()
    {
      listView.Items.Clear();
      listView.Groups.Clear();
    }

    public void UpdateReport(Report argReport)
    {
      string key = argReport.Guid.ToString();
      // The string indexer returns null for an unknown key, so a report gets its group only on the
      // first call. The header is reassigned on every call, so a renamed report shows its new
      // name.
      ListViewGroup group = listView.Groups[key] ?? listView.Groups.Add(key, "");
      group.Header = argReport.Name;
      foreach (Report.Row row in argReport.Rows)
      {
        string rowKey = row.Guid.ToString();
        ListViewItem item = listView.Items[rowKey];
        if (item == null)
        {
          // The four strings give the item Text plus three subitems, so indexes 1 to 3 below are
          // in range. Items of rows that are no longer in the report stay in the list.
          item = new ListViewItem(new[] { "", "", "", "" }) { Name = rowKey, Group = group };
          listView.Items.Add(item);
        }
        item.Text = row.Description;
        item.SubItems[1].Text = row.StatusString;
        item.SubItems[2].Text = row.Percent.ToString("0");
        // All message texts share one cell, so messages "a" and "b" show as "a | b", and a row
        // without messages gets an empty cell.
        item.SubItems[3].Text = string.Join(" | ", row.Messages.Select(m => m.Text));
      }
    }
  }
}
