/*
 * Hosts the game page in a browser that fills the window; closing it closes the Form1 that opened
 * it.
 */
using System;
using System.Windows.Forms;

namespace GameSMClient
{
	/// <summary>
	/// 游戏窗体
	/// </summary>
	public partial class Game : Form
	{
		Form1 form1;//打开游戏的登录器窗体
		
		public Game(Form1 form1, string url, string xyserver)
		{
			InitializeComponent();
			this.form1 = form1;
			this.Text = "天骄无双 " + xyserver;
			webBrowser1.Navigate(url);
		}
		
		void Game_FormClosed(object sender, FormClosedEventArgs e)
		{
			// 登录器已隐藏，关闭Form1即退出程序
			form1.Close();
		}
	}
}
