/*
 * A Windows Forms window hosts a CanvasControl that fills its client area and turns key presses,
 * menu clicks and mouse wheel turns into string commands for that control. Most paths end in
 * SendCommand, which passes the string to canvasControl1.Insert and, for "=", "—" and "RECALC",
 * times the call and writes the elapsed time into the sbp status label. Key handling is split
 * across KeyDown, KeyPress and KeyUp, which share the need flag so that a key already sent as a
 * named command is not sent again as a character. The wheel handler scrolls Xbar or Ybar depending
 * on where the pointer is. This form never assigns sbp, so it must be set from outside before any
 * timed command runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;  
using ioman;

namespace SMathStudio_PC
{
	public class canv : System.Windows.Forms.Form
	{
        /// <summary>
        /// Attached to the canvas as its right-click menu in canv_Load. Its items share click
        /// handlers with the matching Правка items, so each command is reachable from both menus.
        /// </summary>
        private System.Windows.Forms.ContextMenu contextMenu1;
        public int posit;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuItem18;
        private System.Windows.Forms.MenuItem menuItem19;
        private System.Windows.Forms.MenuItem menuItem20;
        private System.Windows.Forms.MenuItem menuItem21;
        private System.Windows.Forms.MenuItem menuItem22;
        private System.Windows.Forms.MenuItem menuItem23;
        private System.Windows.Forms.MenuItem menuItem24;
        private System.Windows.Forms.MenuItem menuItem25;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem правкаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вставкаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вычисленияToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem найтиКорниToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вычислитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem отменитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вернутьToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem вырезатьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem копироватьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вставитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem удалитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem выделитьВсёToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem обновитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem пересчитатьЛистToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem текстToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem областьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem рисунокToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem матрицаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem график2DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem график3DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem упроститьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem обратноеЗначениеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem дифференцироватьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem определительToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem создатьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem изФайлаToolStripMenuItem;
        public SMathDecision.CanvasControl canvasControl1;
        /// <summary>
        /// Status label that receives the calculation time from SendCommand.
        /// </summary>
        public ToolStripStatusLabel sbp;
        /// <summary>
        /// Height in pixels of the bottom strip that the wheel handler treats as the horizontal
        /// scroll zone; the constructor copies it into LangSelection.
        /// </summary>
        public int ScrollLength = 17; // задавать размерметра ползунка скроллбара
        /// <summary>
        /// Cleared after a key has already been sent as a named command, so the KeyPress that
        /// follows does not also insert it as text.
        /// </summary>
        private bool need = true;
        public canv()
		{
            // Copied into the static LangSelection.ScrollLength before InitializeComponent, so the
            // value is already set when the canvas control is constructed.
            LangSelection.ScrollLength = this.ScrollLength;
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(canv));
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.menuItem18 = new System.Windows.Forms.MenuItem();
			this.menuItem19 = new System.Windows.Forms.MenuItem();
			this.menuItem20 = new System.Windows.Forms.MenuItem();
			this.menuItem21 = new System.Windows.Forms.MenuItem();
			this.menuItem22 = new System.Windows.Forms.MenuItem();
			this.menuItem23 = new System.Windows.Forms.MenuItem();
			this.menuItem24 = new System.Windows.Forms.MenuItem();
			this.menuItem25 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.canvasControl1 = new SMathDecision.CanvasControl();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.правкаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.отменитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.вернутьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.вырезатьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.копироватьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.вставитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.удалитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.выделитьВсёToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.обновитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.пересчитатьЛистToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.вставкаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.текстToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.областьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.рисунокToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.создатьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.изФайлаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.матрицаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.график2DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.график3DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.вычисленияToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.найтиКорниToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.вычислитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.упроститьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.обратноеЗначениеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.дифференцироватьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.определительToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem15,
            this.menuItem16,
            this.menuItem17,
            this.menuItem18,
            this.menuItem19,
            this.menuItem20,
            this.menuItem21,
            this.menuItem22,
            this.menuItem23,
            this.menuItem24,
            this.menuItem25});
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 0;
			this.menuItem15.Text = "Отменить";
			this.menuItem15.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 1;
			this.menuItem16.Text = "Вернуть";
			this.menuItem16.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 2;
			this.menuItem17.Text = "-";
			// 
			// menuItem18
			// 
			this.menuItem18.Index = 3;
			this.menuItem18.Text = "Вырезать";
			this.menuItem18.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem19
			// 
			this.menuItem19.Index = 4;
			this.menuItem19.Text = "Копировать";
			this.menuItem19.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem20
			// 
			this.menuItem20.Index = 5;
			this.menuItem20.Text = "Вставить";
			this.menuItem20.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem21
			// 
			this.menuItem21.Index = 6;
			this.menuItem21.Text = "Удалить";
			this.menuItem21.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// menuItem22
			// 
			this.menuItem22.Index = 7;
			this.menuItem22.Text = "-";
			// 
			// menuItem23
			// 
			this.menuItem23.Index = 8;
			this.menuItem23.Text = "Выделить всё";
			this.menuItem23.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// menuItem24
			// 
			this.menuItem24.Index = 9;
			this.menuItem24.Text = "-";
			// 
			// menuItem25
			// 
			this.menuItem25.Index = 10;
			this.menuItem25.Text = "Пересчитать лист";
			this.menuItem25.Click += new System.EventHandler(this.menuItem12_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = -1;
			this.menuItem13.Text = "Копировать";
			// 
			// menuItem14
			// 
			this.menuItem14.Index = -1;
			this.menuItem14.Text = "Вставить";
			// 
			// canvasControl1
			// 
			this.canvasControl1.BackColor = System.Drawing.SystemColors.Control;
			this.canvasControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.canvasControl1.Location = new System.Drawing.Point(0, 24);
			this.canvasControl1.Name = "canvasControl1";
			this.canvasControl1.Size = new System.Drawing.Size(408, 154);
			this.canvasControl1.TabIndex = 0;
			this.canvasControl1.Text = "customControl11";
			this.canvasControl1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
			this.canvasControl1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Form1_KeyPress);
			this.canvasControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.правкаToolStripMenuItem,
            this.вставкаToolStripMenuItem,
            this.вычисленияToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(408, 24);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			this.menuStrip1.Visible = false;
			// 
			// правкаToolStripMenuItem
			// 
			this.правкаToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.отменитьToolStripMenuItem,
            this.вернутьToolStripMenuItem,
            this.toolStripMenuItem1,
            this.вырезатьToolStripMenuItem,
            this.копироватьToolStripMenuItem,
            this.вставитьToolStripMenuItem,
            this.удалитьToolStripMenuItem,
            this.toolStripMenuItem2,
            this.выделитьВсёToolStripMenuItem,
            this.toolStripMenuItem3,
            this.обновитьToolStripMenuItem,
            this.пересчитатьЛистToolStripMenuItem});
			this.правкаToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.правкаToolStripMenuItem.MergeIndex = 1;
			this.правкаToolStripMenuItem.Name = "правкаToolStripMenuItem";
			this.правкаToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
			this.правкаToolStripMenuItem.Text = "Правка";
			// 
			// отменитьToolStripMenuItem
			// 
			this.отменитьToolStripMenuItem.Name = "отменитьToolStripMenuItem";
			this.отменитьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.отменитьToolStripMenuItem.Text = "Отменить";
			this.отменитьToolStripMenuItem.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// вернутьToolStripMenuItem
			// 
			this.вернутьToolStripMenuItem.Name = "вернутьToolStripMenuItem";
			this.вернутьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.вернутьToolStripMenuItem.Text = "Вернуть";
			this.вернутьToolStripMenuItem.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(169, 6);
			// 
			// вырезатьToolStripMenuItem
			// 
			this.вырезатьToolStripMenuItem.Name = "вырезатьToolStripMenuItem";
			this.вырезатьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.вырезатьToolStripMenuItem.Text = "Вырезать";
			this.вырезатьToolStripMenuItem.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// копироватьToolStripMenuItem
			// 
			this.копироватьToolStripMenuItem.Name = "копироватьToolStripMenuItem";
			this.копироватьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.копироватьToolStripMenuItem.Text = "Копировать";
			this.копироватьToolStripMenuItem.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// вставитьToolStripMenuItem
			// 
			this.вставитьToolStripMenuItem.Name = "вставитьToolStripMenuItem";
			this.вставитьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.вставитьToolStripMenuItem.Text = "Вставить";
			this.вставитьToolStripMenuItem.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// удалитьToolStripMenuItem
			// 
			this.удалитьToolStripMenuItem.Name = "удалитьToolStripMenuItem";
			this.удалитьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.удалитьToolStripMenuItem.Text = "Удалить";
			this.удалитьToolStripMenuItem.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(169, 6);
			// 
			// выделитьВсёToolStripMenuItem
			// 
			this.выделитьВсёToolStripMenuItem.Name = "выделитьВсёToolStripMenuItem";
			this.выделитьВсёToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.выделитьВсёToolStripMenuItem.Text = "Выделить всё";
			this.выделитьВсёToolStripMenuItem.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(169, 6);
			// 
			// обновитьToolStripMenuItem
			// 
			this.обновитьToolStripMenuItem.Name = "обновитьToolStripMenuItem";
			this.обновитьToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.обновитьToolStripMenuItem.Text = "Обновить";
			this.обновитьToolStripMenuItem.Click += new System.EventHandler(this.menuItem42_Click);
			// 
			// пересчитатьЛистToolStripMenuItem
			// 
			this.пересчитатьЛистToolStripMenuItem.Name = "пересчитатьЛистToolStripMenuItem";
			this.пересчитатьЛистToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
			this.пересчитатьЛистToolStripMenuItem.Text = "Пересчитать лист";
			this.пересчитатьЛистToolStripMenuItem.Click += new System.EventHandler(this.menuItem12_Click);
			// 
			// вставкаToolStripMenuItem
			// 
			this.вставкаToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.текстToolStripMenuItem,
            this.областьToolStripMenuItem,
            this.рисунокToolStripMenuItem,
            this.матрицаToolStripMenuItem,
            this.график2DToolStripMenuItem,
            this.график3DToolStripMenuItem});
			this.вставкаToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.вставкаToolStripMenuItem.MergeIndex = 3;
			this.вставкаToolStripMenuItem.Name = "вставкаToolStripMenuItem";
			this.вставкаToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
			this.вставкаToolStripMenuItem.Text = "Вставка";
			// 
			// текстToolStripMenuItem
			// 
			this.текстToolStripMenuItem.Name = "текстToolStripMenuItem";
			this.текстToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.текстToolStripMenuItem.Text = "Текст";
			this.текстToolStripMenuItem.Click += new System.EventHandler(this.menuItem34_Click);
			// 
			// областьToolStripMenuItem
			// 
			this.областьToolStripMenuItem.Name = "областьToolStripMenuItem";
			this.областьToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.областьToolStripMenuItem.Text = "Область";
			this.областьToolStripMenuItem.Click += new System.EventHandler(this.menuItem32_Click);
			// 
			// рисунокToolStripMenuItem
			// 
			this.рисунокToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.создатьToolStripMenuItem,
            this.изФайлаToolStripMenuItem});
			this.рисунокToolStripMenuItem.Name = "рисунокToolStripMenuItem";
			this.рисунокToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.рисунокToolStripMenuItem.Text = "Рисунок";
			// 
			// создатьToolStripMenuItem
			// 
			this.создатьToolStripMenuItem.Name = "создатьToolStripMenuItem";
			this.создатьToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.создатьToolStripMenuItem.Text = "Создать";
			this.создатьToolStripMenuItem.Click += new System.EventHandler(this.menuItem35_Click);
			// 
			// изФайлаToolStripMenuItem
			// 
			this.изФайлаToolStripMenuItem.Name = "изФайлаToolStripMenuItem";
			this.изФайлаToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.изФайлаToolStripMenuItem.Text = "Из файла...";
			this.изФайлаToolStripMenuItem.Click += new System.EventHandler(this.menuItem37_Click);
			// 
			// матрицаToolStripMenuItem
			// 
			this.матрицаToolStripMenuItem.Name = "матрицаToolStripMenuItem";
			this.матрицаToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.матрицаToolStripMenuItem.Text = "Матрица";
			this.матрицаToolStripMenuItem.Click += new System.EventHandler(this.menuItem40_Click);
			// 
			// график2DToolStripMenuItem
			// 
			this.график2DToolStripMenuItem.Name = "график2DToolStripMenuItem";
			this.график2DToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.график2DToolStripMenuItem.Text = "График 2D";
			this.график2DToolStripMenuItem.Click += new System.EventHandler(this.menuItem41_Click);
			// 
			// график3DToolStripMenuItem
			// 
			this.график3DToolStripMenuItem.Name = "график3DToolStripMenuItem";
			this.график3DToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.график3DToolStripMenuItem.Text = "График 3D";
			this.график3DToolStripMenuItem.Click += new System.EventHandler(this.menuItem39_Click);
			// 
			// вычисленияToolStripMenuItem
			// 
			this.вычисленияToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.найтиКорниToolStripMenuItem,
            this.вычислитьToolStripMenuItem,
            this.упроститьToolStripMenuItem,
            this.обратноеЗначениеToolStripMenuItem,
            this.дифференцироватьToolStripMenuItem,
            this.определительToolStripMenuItem});
			this.вычисленияToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.вычисленияToolStripMenuItem.MergeIndex = 4;
			this.вычисленияToolStripMenuItem.Name = "вычисленияToolStripMenuItem";
			this.вычисленияToolStripMenuItem.Size = new System.Drawing.Size(88, 20);
			this.вычисленияToolStripMenuItem.Text = "Вычисления";
			// 
			// найтиКорниToolStripMenuItem
			// 
			this.найтиКорниToolStripMenuItem.Name = "найтиКорниToolStripMenuItem";
			this.найтиКорниToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.найтиКорниToolStripMenuItem.Text = "Найти корни";
			this.найтиКорниToolStripMenuItem.Click += new System.EventHandler(this.menuItem38_Click);
			// 
			// вычислитьToolStripMenuItem
			// 
			this.вычислитьToolStripMenuItem.Name = "вычислитьToolStripMenuItem";
			this.вычислитьToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.вычислитьToolStripMenuItem.Text = "Вычислить";
			this.вычислитьToolStripMenuItem.Click += new System.EventHandler(this.menuItem27_Click);
			// 
			// упроститьToolStripMenuItem
			// 
			this.упроститьToolStripMenuItem.Name = "упроститьToolStripMenuItem";
			this.упроститьToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.упроститьToolStripMenuItem.Text = "Упростить";
			this.упроститьToolStripMenuItem.Click += new System.EventHandler(this.menuItem28_Click);
			// 
			// обратноеЗначениеToolStripMenuItem
			// 
			this.обратноеЗначениеToolStripMenuItem.Name = "обратноеЗначениеToolStripMenuItem";
			this.обратноеЗначениеToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.обратноеЗначениеToolStripMenuItem.Text = "Обратное значение";
			this.обратноеЗначениеToolStripMenuItem.Click += new System.EventHandler(this.menuItem29_Click);
			// 
			// дифференцироватьToolStripMenuItem
			// 
			this.дифференцироватьToolStripMenuItem.Name = "дифференцироватьToolStripMenuItem";
			this.дифференцироватьToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.дифференцироватьToolStripMenuItem.Text = "Дифференцировать";
			this.дифференцироватьToolStripMenuItem.Click += new System.EventHandler(this.menuItem30_Click);
			// 
			// определительToolStripMenuItem
			// 
			this.определительToolStripMenuItem.Name = "определительToolStripMenuItem";
			this.определительToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.определительToolStripMenuItem.Text = "Определитель";
			this.определительToolStripMenuItem.Click += new System.EventHandler(this.menuItem31_Click);
			// 
			// canv
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 178);
			this.Controls.Add(this.canvasControl1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "canv";
			this.Load += new System.EventHandler(this.canv_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.canv_FormClosing);
			this.Resize += new System.EventHandler(this.canv_Resize);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private void canv_Load(object sender, System.EventArgs e)
		{
			// Runs after InitializeComponent, so the context menu and the wheel handler are
			// attached to the canvas that already exists.
			canvasControl1.ContextMenu = contextMenu1;
			canvasControl1.MouseWheel += new MouseEventHandler(canvasControl1_MouseWheel);
			this.Controls.Add(canvasControl1);
			// Gives the canvas keyboard focus so its KeyDown, KeyPress and KeyUp events, which
			// carry all key handling, fire at once.
			canvasControl1.Focus();
		}
		
		private void canvasControl1_MouseWheel(object sender, MouseEventArgs e)
		{
            
            // The bottom strip of the canvas, LangSelection.ScrollLength pixels
            // tall, acts as the horizontal scroll zone. A wheel turn with the
            // pointer there moves Xbar, and anywhere else it moves Ybar.
            if (e.Y > canvasControl1.Height - LangSelection.ScrollLength)
            {
                // Converts the wheel delta into scroll units using integer arithmetic from left to
                // right. For example, Delta 120, SmallChange 10, 3 scroll lines and a wheel delta
                // of 120 give 120*10*3/120 = 30; Value is then reduced by 30, so turning the wheel
                // forward scrolls left.
                int i = e.Delta * canvasControl1.Xbar.SmallChange * SystemInformation.MouseWheelScrollLines / SystemInformation.MouseWheelScrollDelta;
                // The highest Value allowed is Maximum minus the bar's pixel width. When that is
                // negative, the content is narrower than the bar and the last branch pins Value to
                // 0.
                int max = canvasControl1.Xbar.Maximum - canvasControl1.Xbar.Width;
                // Applies the step when the result stays within 0..max, otherwise clamps. For
                // example, Value 10 and step 30 give -20, so Value becomes 0.
                if (canvasControl1.Xbar.Value - i <= max && canvasControl1.Xbar.Value - i >= 0 && max >= 0)
                    canvasControl1.Xbar.Value = canvasControl1.Xbar.Value - i;
                else if (canvasControl1.Xbar.Value - i > max && max >= 0)
                    canvasControl1.Xbar.Value = max;
                else if (canvasControl1.Xbar.Value - i < 0 || max < 0)
                    canvasControl1.Xbar.Value = 0;
            }
            else
            {
                // Same step calculation for the vertical bar. Forward turns reduce Value and move
                // the view up.
                int i = e.Delta * canvasControl1.Ybar.SmallChange * SystemInformation.MouseWheelScrollLines / SystemInformation.MouseWheelScrollDelta;
                // The vertical limit uses the bar's pixel height, and the three branches below
                // clamp Value in the same way as the horizontal case.
                int max = canvasControl1.Ybar.Maximum - canvasControl1.Ybar.Height;
                if (canvasControl1.Ybar.Value - i <= max && canvasControl1.Ybar.Value - i >= 0 && max >= 0)
                    canvasControl1.Ybar.Value = canvasControl1.Ybar.Value - i;
                else if (canvasControl1.Ybar.Value - i > max && max >= 0)
                    canvasControl1.Ybar.Value = max;
                else if (canvasControl1.Ybar.Value - i < 0 || max < 0)
                    canvasControl1.Ybar.Value = 0;
            }
        }
      
		public void ExportHTML()
		{
			canvasControl1.ExportHTML();
		}
		public void Insert(string value)
		{
			// This goes through SendCommand, so an inserted "=" is timed the same way as a typed
			// one.
			SendCommand(value);
		}

        public void OpenCanvas(string fileName, bool calc)
        {
            canvasControl1.OpenXML(fileName, calc);
        }

        //вызов функции редактировашания теста
        private void Form1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
            if (need)
            {
                // Tab is skipped here because KeyUp already sends it as the "TAB" command.
                if (e.KeyChar.ToString() != "\t")
                {
                    this.SendCommand(e.KeyChar.ToString());
                }      
            }
		}

        private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyData text includes any held modifiers, so only a bare Backspace or Delete
            // matches. These are sent as "BACK" or "DELETE", the same string the Удалить menu
            // sends.
            if (e.KeyData.ToString() == "Back" || e.KeyData.ToString() == "Delete")
            {
                this.SendCommand(e.KeyData.ToString().ToUpper());
                // The KeyPress for this key must not also reach the canvas as a control character.
                // Every other KeyDown re-enables character input.
                need = false;
            }
            else need = true;
        }
        
        private void Form1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            string str = e.KeyData.ToString();
            // Arrows and Tab are sent on key release as their uppercased names, such as "LEFT".
            // Clearing need here lasts only until the next KeyDown sets it again.
            if (e.KeyData.ToString() == "Left" || e.KeyData.ToString() == "Right" || e.KeyData.ToString() == "Up" || e.KeyData.ToString() == "Down" || e.KeyData.ToString() == "Tab")
            {
                this.SendCommand(e.KeyData.ToString().ToUpper());
                need = false;
            }
            else
            {
                // This text is what Ctrl+OemPeriod prints as. Ctrl+. inserts "—", which is one of
                // the timed commands in SendCommand.
                if (str == "OemPeriod, Control")
                {
                    this.SendCommand("—");
                    need = false;
                }
                else
                {
                    // Ctrl+= inserts "≡". That symbol is not in the timed set, so the status label
                    // is left unchanged.
                    if (str == "Oemplus, Control")
                    {
                        this.SendCommand("≡");
                        need = false;
                    }
                }
            }
        }
        
        private bool SendCommand(string value)
		{
            // Only these three commands are timed. All other strings, including "CALCULATE", go
            // straight to Insert and leave sbp unchanged.
            if (value == "=" || value == "—" || value == "RECALC")
            {
                //начало счета по времени
                DateTime start = DateTime.Now;
                canvasControl1.Insert(value);
                //конец
                TimeSpan interval = DateTime.Now - start;
                // Hours and minutes are left out when zero, and seconds carry the millisecond
                // fraction. For example, 0:01:02.500 gives "Вычисление: 1 м. 2.5 сек.", with the
                // decimal separator taken from the current culture by Convert.ToString.
                sbp.Text = "Вычисление: " + ((interval.Hours == 0) ? "" : interval.Hours.ToString() +" ч. ") +
                    ((interval.Minutes == 0) ? "" : interval.Minutes.ToString() +" м. ") + Convert.ToString(interval.Seconds + (interval.Milliseconds / 1000.0)) + " сек.";
            }
            else
                canvasControl1.Insert(value);
            // The result is always true, and no caller in this class reads it.
            return true;
		}

        private void canv_Resize(object sender, System.EventArgs e)
        {
            // Keeps the canvas the size of the whole client area; it is also docked with Fill.
            canvasControl1.Size = new System.Drawing.Size(this.ClientSize.Width, this.ClientSize.Height);   
        }
        
        //меню Правка
        private void menuItem2_Click(object sender, EventArgs e)
        {
            // Shared by the context menu item and the Правка item, as are the edit handlers that
            // follow.
            SendCommand("UNDO");
        }
        
        private void menuItem3_Click(object sender, EventArgs e)
        {
            this.SendCommand("REDO");
        }

        private void menuItem5_Click(object sender, EventArgs e)
        {
            this.SendCommand("CUT");
        }

        private void menuItem6_Click(object sender, EventArgs e)
        {
            this.SendCommand("COPY");
        }
        private void menuItem7_Click(object sender, EventArgs e)
        {
            this.SendCommand("PASTE"); 
        }
        private void menuItem8_Click(object sender, EventArgs e)
        {
            this.SendCommand("DELETE");
        }

        private void menuItem10_Click(object sender, EventArgs e)
        {
            this.SendCommand("SELECTALL");
        }
        private void menuItem12_Click(object sender, EventArgs e)
        {
            // RECALC is one of the timed commands, so recalculating the sheet updates the status
            // label with its duration.
            SendCommand("RECALC");
        }

        //меню вычисления
        private void menuItem27_Click(object sender, EventArgs e) //вычислить
        {
            // Uses "CALCULATE", which is not timed, unlike "=" typed or inserted.
            SendCommand("CALCULATE");
        }

        private void menuItem28_Click(object sender, EventArgs e) //упростить
        {
            // The item labelled Упростить sends "EXPAND".
            this.SendCommand("EXPAND");
        }

        private void menuItem29_Click(object sender, EventArgs e) //обратное значение
        {
            this.SendCommand("INVERT");
        }

        private void menuItem30_Click(object sender, EventArgs e) //дифференцировать
        {
            this.SendCommand("DIFF");
        }

        private void menuItem31_Click(object sender, EventArgs e) //определитель
        {
            this.SendCommand("DET");
        }
        
		public void SetColor(Color color, int inc) 
		{
            canvasControl1.SetColor(color, inc); 
        }

        public void SetSize(int inc)
        {
            canvasControl1.SetSize(inc);
        }

        //меню Вставка
        private void menuItem32_Click(object sender, EventArgs e)//область
        {
            this.SendCommand("INSERTAREA"); //вызвать диалог вставки области
        }


        private void menuItem34_Click(object sender, EventArgs e)//текст
        {
            this.SendCommand("INSERTTEXT"); //вызвать диалог вставки текста
        }

        private void menuItem35_Click(object sender, EventArgs e)//рисунок, создать
        {
            // "Создать" sends INSERTPICTURE and "Из файла..." sends INSERTPICB, so the two picture
            // items reach the canvas as different commands.
            this.SendCommand("INSERTPICTURE");
        }
        private void menuItem37_Click(object sender, EventArgs e)//рисунок, из файла
        {
            this.SendCommand("INSERTPICB");//вызвать диалог вставки рисунка
        }

        private void menuItem38_Click(object sender, EventArgs e)//найти корни
        {
            this.SendCommand("SOLVE");
        }

        private void menuItem41_Click(object sender, EventArgs e)
        {
            // The График 2D item sends "PLOT3|0", and the График 3D item below sends "PLOT3|1";
            // only the number after the bar differs.
            this.SendCommand("PLOT3|0");
        }

        private void menuItem39_Click(object sender, EventArgs e)
        {
            this.SendCommand("PLOT3|1");
        }

        private void menuItem40_Click(object sender, EventArgs e)
        {
            InsertMatrix instr = new InsertMatrix();
            // Only a DialogResult of Yes inserts anything. The two spinner values form the text,
            // so 2 and 3 give "mat(2;3)".
            if (instr.ShowDialog() == DialogResult.Yes)
                this.SendCommand("mat(" + instr.numericUpDown1.Value.ToString() + ";" + instr.numericUpDown2.Value.ToString() + ")");
            // Runs whether or not the dialog was confirmed, after the spinner values have been
            // read.
            instr.Dispose();
            //вставить матрицу

        }

        private void menuItem44_Click(object sender, EventArgs e)
        {
            this.SendCommand("line(");
        }

        private void menuItem42_Click(object sender, EventArgs e)
        {
            // Only repaints the canvas; it does not recalculate anything, unlike the RECALC
            // command.
            canvasControl1.Invalidate();//обновить лист   
        }

        private void menuItem43_Click(object sender, EventArgs e)
        {
            SendCommand("PLOT2|2");
        }

        private void menuItem45_Click(object sender, EventArgs e)
        {
            SendCommand("MB");
        }

        private void canv_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
	}
}
