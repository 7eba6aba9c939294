/*
 * A fixed dialog offering two public spin boxes for a matrix's row and column counts, each 1 to 10
 * and starting at 2; Enter closes it with DialogResult.Yes and Escape with Cancel.
 */
using System;
using System.Windows.Forms;

namespace SMathStudio_PC
{
    public class InsertMatrix : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.NumericUpDown numericUpDown1;
        public System.Windows.Forms.NumericUpDown numericUpDown2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        public InsertMatrix()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "Строк:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 44);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "Столбцов:";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(90, 12);
            this.numericUpDown1.Minimum = 1;
            this.numericUpDown1.Maximum = 10;
            this.numericUpDown1.Value = 2;
            this.numericUpDown1.Size = new System.Drawing.Size(60, 20);
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.Location = new System.Drawing.Point(90, 42);
            this.numericUpDown2.Minimum = 1;
            this.numericUpDown2.Maximum = 10;
            this.numericUpDown2.Value = 2;
            this.numericUpDown2.Size = new System.Drawing.Size(60, 20);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.button1.Location = new System.Drawing.Point(12, 76);
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.Text = "Вставить";
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(95, 76);
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.Text = "Отмена";
            // 
            // InsertMatrix
            // 
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(184, 110);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label1, this.label2, this.numericUpDown1, this.numericUpDown2, this.button1, this.button2});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Матрица";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
