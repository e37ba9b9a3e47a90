using System;
using System.Drawing;
using System.Windows.Forms;

namespace Desktop
{
    /// <summary>
    /// A drop-down of document categories in the style of PopupMenu: each category is an item
    /// and its subcategories are its sub-items.
    /// </summary>
    public class CategoryMenu : UserControl
    {
        /// <summary>
        /// Each line is a category followed by its subcategories.
        /// </summary>
        static readonly string[][] categoryTree =
        {
            new string[] { "Art & Design", "Architecture", "Photography" },
            new string[] { "Business", "Finance", "Marketing" },
            new string[] { "Education", "Study Guides", "Textbooks" },
            new string[] { "Fiction" },
            new string[] { "Science & Technology", "Computers", "Engineering" },
        };

        static readonly string[] specialCategories = { "[ none ]", "[ various ]" };

        public event EventHandler<CategoryMenuValueChangedEventArgs> ValueChanged;

        private ToolStrip toolStrip;
        private ToolStripDropDownButton thePicker;
        string category = string.Empty;

        public CategoryMenu()
        {
            this.toolStrip = new ToolStrip();
            this.thePicker = new ToolStripDropDownButton();
            this.thePicker.AutoSize = false;
            this.thePicker.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.thePicker.TextAlign = ContentAlignment.MiddleLeft;
            this.thePicker.Size = new Size(140, 24);
            foreach (string[] line in categoryTree)
            {
                ToolStripMenuItem item = this.NewItem(line[0]);
                for (int i = 1; i < line.Length; i++)
                {
                    item.DropDownItems.Add(this.NewItem(line[i]));
                }
                this.thePicker.DropDownItems.Add(item);
            }
            this.toolStrip.Dock = DockStyle.Fill;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.Add(this.thePicker);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.toolStrip);
            this.Category = string.Empty;
        }

        public static string[] SpecialCategories
        {
            get { return specialCategories; }
        }

        /// <summary>
        /// The picked category or subcategory, "" when none. A null or empty value shows
        /// "[ none ]"; a name that is not in the tree is shown as it is.
        /// </summary>
        public string Category
        {
            get { return this.category; }
            set
            {
                this.category = (string.IsNullOrEmpty(value) || value == specialCategories[0]) ? string.Empty : value;
                this.thePicker.Text = (this.category.Length == 0 ? specialCategories[0] : this.category).Replace("&", "&&");
            }
        }

        /// <summary>
        /// A subcategory gives its parent and itself; a category gives itself and ""; no
        /// category gives null and null.
        /// </summary>
        public void FindCategoryLineage(string category, out string parentCategory, out string subCategory)
        {
            if (string.IsNullOrEmpty(category) || category == specialCategories[0])
            {
                parentCategory = subCategory = null;
                return;
            }
            foreach (string[] line in categoryTree)
            {
                if (Array.IndexOf(line, category, 1) > 0)
                {
                    parentCategory = line[0];
                    subCategory = category;
                    return;
                }
            }
            parentCategory = category;
            subCategory = string.Empty;
        }

        /// <summary>
        /// Shows the document's subcategory when it belongs to its category, else its category.
        /// </summary>
        public void SetInitialCategory(Norvolix.Net.Document doc)
        {
            string parent, sub;
            this.FindCategoryLineage(doc.Subcategory, out parent, out sub);
            this.Category = (!string.IsNullOrEmpty(sub) && parent == doc.Category) ? sub : doc.Category;
        }

        ToolStripMenuItem NewItem(string name)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(name.Replace("&", "&&"));
            item.Name = name;
            item.Click += this.Item_Click;
            return item;
        }

        void Item_Click(object sender, EventArgs e)
        {
            this.Category = ((ToolStripItem)sender).Name;
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new CategoryMenuValueChangedEventArgs(this.Category));
            }
        }
    }
}
