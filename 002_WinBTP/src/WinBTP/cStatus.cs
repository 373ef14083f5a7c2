/*
 * A PictureBox that shows one of four states as its background colour. Writing the status property
 * stores the value and repaints at once, so the colour only matches the stored state when every
 * change goes through the property.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace WinBTP
{
    public class cStatus : System.Windows.Forms.PictureBox
    {
        public enum ImgStatus {
            Idle = 0,
            Busy = 1,
            Error = 2,
            Ok = 3
        }

        /// <summary>
        /// new ImgStatus() gives 0, which is Idle. The constructors never call updatePicture, so
        /// the control keeps its default background until status is first assigned.
        /// </summary>
        private ImgStatus _status = new ImgStatus();

        private System.ComponentModel.IContainer components;

        public cStatus.ImgStatus status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;

                updatePicture();
            }
        }

        /// <summary>
        /// Maps Error to red, Ok to green and Busy to yellow. Idle, and any value with no case,
        /// stays gray. The control is painted in that colour.
        /// </summary>
        private void updatePicture()
        {
            Color col = Color.Gray;

            switch (_status)
            {
                case ImgStatus.Error:
                    {
                        col = Color.Red;
                    }break;                    

                case ImgStatus.Ok:
                    {
                        col = Color.Green; 
                    }break;
                case ImgStatus.Busy:
                    {
                        col = Color.Yellow; 
                    }break;
            }
            this.BackColor = col;
        }

        public cStatus()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Adding the control to the container before initialising means that disposing the
        /// container also disposes this control.
        /// </summary>
        public cStatus(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// The private components container is released only on explicit disposal (disposing true),
        /// and before the base class frees its own resources.
        /// </summary>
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

    }
}
