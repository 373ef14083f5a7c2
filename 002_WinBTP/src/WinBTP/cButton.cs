/*
 * Button that starts as a 60 by 60 square with the standard flat style and owns a component
 * container that is disposed with it. The constructor that takes a container only registers the
 * button there and skips the size and style setup.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Resources;


namespace WinBTP
{
    public class cButton : Button
    {
        private int size = 60;
        
        public cButton()
        {


            this.Width = size;
            this.Height = size;
            InitializeComponent();
            this.FlatStyle = FlatStyle.Standard;


        }

        public cButton(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        private System.ComponentModel.IContainer components;

    }
}
