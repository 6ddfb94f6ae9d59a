/*
 * Borderless startup window with no taskbar entry that, once shown, opens Form1 with itself as
 * owner.
 */
using System;
using System.Windows.Forms;

namespace GameSMClient
{
	/// <summary>
	/// 登录器主界面
	/// </summary>
	public partial class Form3 : Form
	{
		public Form3()
		{
			InitializeComponent();
		}
		
		void Form3_Shown(object sender, EventArgs e)
		{
			// 显示时打开Form1，Form1的Owner为本窗体
			Form1 form1 = new Form1();
			form1.Show(this);
		}
	}
}
