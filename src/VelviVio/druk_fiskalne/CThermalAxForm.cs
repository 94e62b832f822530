/*
 * Builds a form whose only control is an AxThermalLib, kept in a public field so the owner can
 * call it.
 */
using System.Windows.Forms;

namespace VelviVio.druk_fiskalne
{
    //formatka, która nie jest pokazywana - trzyma kontrolkę ActiveX drukarki dla CThermalAx
    public class CThermalAxForm : Form
    {
        public ThermalLib.AxThermalLib AxThermalLib;

        public CThermalAxForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.AxThermalLib = new ThermalLib.AxThermalLib();
            this.SuspendLayout();
            // 
            // AxThermalLib
            // 
            this.AxThermalLib.Enabled = true;
            this.AxThermalLib.Location = new System.Drawing.Point(12, 12);
            this.AxThermalLib.Name = "AxThermalLib";
            this.AxThermalLib.Size = new System.Drawing.Size(100, 50);
            this.AxThermalLib.TabIndex = 0;
            // 
            // CThermalAxForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.AxThermalLib);
            this.Name = "CThermalAxForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
