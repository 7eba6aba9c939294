/*
 * Starts the program with one main window that hosts worksheets as maximized MDI children, each
 * given the window's status label when it is made. Menu items act on the active child cast to canv
 * and do nothing when there is none. The two colour items share one handler, as do the two size
 * items, and each handler tells its items apart by the sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SMathStudio_PC
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before any control is created, so this call comes
            // before the main window is constructed.
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    // The main window: an MDI parent whose menu receives the hidden menu of each sheet (canv).
    public class MainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem файлToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem открытьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem экспортToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem форматToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветТекстаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветФонаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem крупнееToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem мельчеToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;

        public MainForm()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.файлToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.открытьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.экспортToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.форматToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветТекстаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветФонаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.крупнееToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.мельчеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.файлToolStripMenuItem,
            this.форматToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // файлToolStripMenuItem
            // 
            this.файлToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.открытьToolStripMenuItem,
            this.экспортToolStripMenuItem});
            this.файлToolStripMenuItem.Text = "Файл";
            this.открытьToolStripMenuItem.Text = "Открыть...";
            this.открытьToolStripMenuItem.Click += new System.EventHandler(this.открыть_Click);
            this.экспортToolStripMenuItem.Text = "Экспорт в HTML...";
            this.экспортToolStripMenuItem.Click += new System.EventHandler(this.экспорт_Click);
            // 
            // форматToolStripMenuItem
            // 
            this.форматToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.цветТекстаToolStripMenuItem,
            this.цветФонаToolStripMenuItem,
            this.крупнееToolStripMenuItem,
            this.мельчеToolStripMenuItem});
            this.форматToolStripMenuItem.Text = "Формат";
            this.цветТекстаToolStripMenuItem.Text = "Цвет текста...";
            this.цветТекстаToolStripMenuItem.Click += new System.EventHandler(this.цвет_Click);
            this.цветФонаToolStripMenuItem.Text = "Цвет фона...";
            this.цветФонаToolStripMenuItem.Click += new System.EventHandler(this.цвет_Click);
            this.крупнееToolStripMenuItem.Text = "Крупнее";
            this.крупнееToolStripMenuItem.Click += new System.EventHandler(this.размер_Click);
            this.мельчеToolStripMenuItem.Text = "Мельче";
            this.мельчеToolStripMenuItem.Click += new System.EventHandler(this.размер_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            this.toolStripStatusLabel1.Text = "Готово";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Рабочий лист";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// MdiParent is set before Show so the sheet opens inside this window, and the status label
        /// is handed over so the sheet writes to the shared status bar.
        /// </summary>
        public canv NewSheet()
        {
            canv sheet = new canv();
            sheet.MdiParent = this;
            sheet.sbp = toolStripStatusLabel1;
            sheet.Text = "Лист";
            sheet.WindowState = FormWindowState.Maximized;
            sheet.Show();
            return sheet;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The first sheet exists by the time the window appears; the tests rely on exactly one
            // child after Show.
            NewSheet();
        }

        private void открыть_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Рабочий лист (*.xml)|*.xml|Все файлы|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Each open adds a fresh sheet and leaves the others as they are.
                canv sheet = NewSheet();
                sheet.Text = System.IO.Path.GetFileName(dialog.FileName);
                // Passing true has results computed on load, while false only shows the texts, as
                // the file tests check.
                sheet.OpenCanvas(dialog.FileName, true);
            }
        }

        private void экспорт_Click(object sender, EventArgs e)
        {
            canv sheet = this.ActiveMdiChild as canv;
            if (sheet != null) sheet.ExportHTML();
        }

        private void цвет_Click(object sender, EventArgs e)
        {
            canv sheet = this.ActiveMdiChild as canv;
            ColorDialog dialog = new ColorDialog();
            // The && keeps the dialog from opening when no sheet is active; code 0 goes to the
            // text colour item and 1 to any other sender.
            if (sheet != null && dialog.ShowDialog() == DialogResult.OK)
                sheet.SetColor(dialog.Color, sender == цветТекстаToolStripMenuItem ? 0 : 1);
        }

        private void размер_Click(object sender, EventArgs e)
        {
            canv sheet = this.ActiveMdiChild as canv;
            // The larger item sends +1 and any other sender sends -1.
            if (sheet != null) sheet.SetSize(sender == крупнееToolStripMenuItem ? 1 : -1);
        }
    }
}
