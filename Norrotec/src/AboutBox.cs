/*
 * Replaces the designer's placeholder label texts and window title with the product name and
 * version read from the program's own assembly.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Norrotec
{
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();

            // Product name and version come from the program's own assembly.
            Assembly assembly = typeof(AboutBox).Assembly;
            // The assembly must carry an AssemblyProductAttribute, since a missing one leaves
            // product null here.
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            this.LabelProductName.Text = product.Product;
            this.LabelVersion.Text = "Version " + assembly.GetName().Version;
            this.Text = "About " + product.Product;
        }
    }
}
