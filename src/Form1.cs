/*
 * Runs a borderless launcher window that shows a fixed web page in an embedded browser, with
 * picture-box buttons that swap images on hover and open outside pages. Dragging anywhere on the
 * form moves it: MouseDown, MouseMove and MouseUp share mouseOff and leftFlag. When the page
 * navigates to an address containing "xyclient", that navigation is cancelled and a Game window
 * opens instead, while this form and its Form3 owner are hidden. Minimizing swaps the taskbar
 * entry for a tray icon, whose double-click or menu restores the forms. SetBits can repaint the
 * window as a per-pixel alpha layered window through the nested Win32 imports.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GameSMClient.Properties;
namespace GameSMClient
{
	/// <summary>
	/// Description of MainForm.
	/// </summary>
	public partial class Form1 : Form
	{
		/// <summary>
		/// Calls SettingsVersionForIE.ToSetIeVersion before InitializeComponent creates
		/// webBrowser1. It then replaces the designer's empty relative Url with the start page and
		/// sets the normal-state button images that the MouseLeave handlers restore.
		/// </summary>
		public Form1()
		{
			SettingsVersionForIE.ToSetIeVersion();
			InitializeComponent();
			webBrowser1.Url = new Uri("http://play.game-site.example/wd/tjws/index.htm");
			webBrowser1.ScrollBarsEnabled = false;
			webBrowser1.IsWebBrowserContextMenuEnabled = false;
			webBrowser1.ScriptErrorsSuppressed = true;

			prcgw.BackgroundImage = Resources.官网1;
			prccz.BackgroundImage = Resources.充值1;
			prckf.BackgroundImage = Resources.客服1;
			prclt.BackgroundImage = Resources.论坛1;
			prczuixiaohua.BackgroundImage = Resources.最小化1;
			prcguanbi.BackgroundImage = Resources.关闭1;

			// The designer made the tray icon visible; here it is hidden again and only
			// Prczuixiaohua_Click shows it.
			notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            notifyIcon1.Visible = false;

			// Items[0] and Items[1] are MenuItem还原 and MenuItem退出, in the order the designer added
			// them.
			this.contextMenuStrip1.Items[0].Image = Resources.还原;
			this.contextMenuStrip1.Items[1].Image = Resources.关闭;

			ShowIcon = true;
            ShowInTaskbar = true;

			if (Cursor.Position == Cursor.Position)
			{
				this.Cursor = Cursors.Hand;
			}


		}
		
		#region 背景图
		/// <summary>
		/// Cancels every new-window request from the page. The focused element's href is passed to
		/// Help.ShowHelp only if it parses as an absolute http or https URI, so relative links,
		/// other schemes or a missing element open nothing.
		/// </summary>
		private void webBrowser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			HtmlDocument doc1 = ((WebBrowser)sender).Document;
			if (doc1 != null && doc1.ActiveElement != null)
			{
				string s = doc1.ActiveElement.GetAttribute("href");

				Uri target;
				if (Uri.TryCreate(s, UriKind.Absolute, out target)
					&& (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
				{
					Help.ShowHelp(this, target.AbsoluteUri);
				}
			}
		}
		#endregion
		#region 无标题栏

		/// <summary>
		/// Negated press position inside the form; adding it to the screen cursor position gives
		/// the form's new top-left corner.
		/// </summary>
		Point mouseOff;//鼠标移动位置变量
		/// <summary>
		/// Set only between a left-button MouseDown and the next MouseUp; MouseMove moves the form
		/// only while it is true.
		/// </summary>
		bool leftFlag;//标签是否为左键
		
		//鼠标按下左键时
		private void Form1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)//如果鼠标左键按下
			{
				// Example: a press at (100, 20) stores (-100, -20). With the cursor later at
				// screen (600, 300), MouseMove puts the form at (500, 280), so the grabbed point
				// stays under the cursor.
				mouseOff = new Point(-e.X, -e.Y);//得到变量的值
				leftFlag = true;//点击左键按下时，标签为设置为真
				
			}
			this.TopMost = false;
		}
		//鼠标移动时
		private void Form1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (leftFlag)//如果标签为真
			{
				Point mouseSet = Control.MousePosition;
				mouseSet.Offset(this.mouseOff.X, this.mouseOff.Y);  //设置移动后的位置Location
				Location = mouseSet;

				
			}

		}
		//鼠标松开时
		private void Form1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (leftFlag)
			{
				leftFlag = false;//则标签设置为假

			}
			this.TopMost = false;
		}
		#endregion
		#region 右上角
		
		/// <summary>
		/// Minimizes every open form, not only this one, and swaps the taskbar entry for the tray
		/// icon. notifyIcon1_MouseDoubleClick and MenuItem还原_Click undo this.
		/// </summary>
		void Prczuixiaohua_Click(object sender, EventArgs e)
		{
		    ShowIcon = false;             //关闭任务栏图标

                    ShowInTaskbar = false;       //关闭任务栏窗体
		   
                    //当前窗体设置为”最小化“状态
                  WindowState = System.Windows.Forms.FormWindowState.Minimized;
                 
                //遍历打开的Form窗体，并显示最小化状态
                  foreach (Form form in Application.OpenForms)
                 {
                      form.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                }
                  notifyIcon1.Visible = true;
                 ShowInTaskbar = false;
                 this.TopMost = false;
		
		}



		/// <summary>
		/// Only a Yes answer hides the tray icon and ends the application; on No the form stays as
		/// it was.
		/// </summary>
		void Prcguanbi_Click(object sender, EventArgs e)
		{
			
			if (MessageBox.Show("此操作将退出游戏，是否继续？", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
			{
				
				notifyIcon1.Visible = false;
				this.Dispose(true);
				this.Close();
				Application.Exit();
				
			}
			this.TopMost = false;
			return;
		}
		#endregion
		#region webBrowser
		
		/// <summary>
		/// For any URL containing "xyclient", the text after "xyserver=" becomes the server value
		/// and the URL without its last 25 characters becomes the game address. Both go to a new
		/// Game window, and e.Cancel keeps the browser on its current page.
		/// </summary>
		void WebBrowser1Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			var input = e.Url.ToString();
			if (input.IndexOf("xyclient") >= 0)
			{
				var xyserverindex = input.IndexOf("xyserver=");
				// 9 is the length of "xyserver=", so for "...xyserver=s7" the value is "s7", taken
				// to the end of the URL.
				var xyserver = input.Substring(xyserverindex + 9, input.Length - (xyserverindex + 9));

				// The owner must be a Form3, or the cast on the next statement throws.
				this.Hide();

				string newurl = input.Substring(0, input.Length - 25);
				Game f = new Game(this, newurl, xyserver);
				((Form3)this.Owner).Visible = false;                //登录器主界面隐藏了
				this.notifyIcon1.Visible = false;
				// TopMost is set around Show and then cleared, so the new window comes to the
				// front without staying pinned above other windows.
				f.TopMost = true;
				f.Show();
				f.TopMost = false;

				e.Cancel = true;

			}

		}

		#endregion

		#region 无标题栏异形窗体
		///
		/// 一个用于对分层窗口进行设置的方法
		/// 用指定的位图进行分层窗口的设置
		/// 支持在带 alpha 通道的位图上使用逐像素 alpha 混合
		public void SetBits(Bitmap bitmap)
		{
			// 检查位图是否为32位颜色深度并带有alpha通道
			if (!Image.IsCanonicalPixelFormat(bitmap.PixelFormat)
               || !Image.IsAlphaPixelFormat(bitmap.PixelFormat))
				throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");

			// oldBits and hBitmap start at IntPtr.Zero so the finally block can tell whether a
			// bitmap was created and selected.
			IntPtr oldBits = IntPtr.Zero;
			// 标识屏幕的 DC
			IntPtr screenDC = Win32.GetDC(IntPtr.Zero);
			IntPtr hBitmap = IntPtr.Zero;
			// 用在内存中的DC
			IntPtr memDc = Win32.CreateCompatibleDC(screenDC);
			// Whatever fails in here, the finally block still releases the screen DC and deletes
			// the memory DC.
			try
			{
				// 指定窗口的新位置
				Win32.Point topLoc = new Win32.Point(Left, Top);
				// 指定用来对分层窗口进行设置的位图的大小
				Win32.Size bitMapSize = new Win32.Size(bitmap.Width, bitmap.Height);
				Win32.BLENDFUNCTION blendFunc = new Win32.BLENDFUNCTION();
				Win32.Point srcLoc = new Win32.Point(0, 0);
				// 把位图选入到与屏幕兼容的用于内存的DC中
				// 并保存原始内存DC
				hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
				// SelectObject returns the object memDc held before; the finally block selects it
				// back because a GDI bitmap still selected into a DC cannot be deleted.
				oldBits = Win32.SelectObject(memDc, hBitmap);
				// 设置解释如何将源像素和目标像素进行融合的参数
				// 以下去顶如何根据SourceConstantAlpha混合
				// 对于先用alpha通道格式的图像需要把cAlpha (SourceConstantAlpha) 设为 255。
				// cAlpha 的算法 SourceConstantAlpha / 255。 此中，
				// SourceConstantAlpha 是从左到右的整数为0-255。
				blendFunc.BlendOp = Win32.AC_SRC_OVER;
				// 255 leaves per-pixel alpha as the only transparency source.
				blendFunc.SourceConstantAlpha = 255;
				// AC_SRC_ALPHA makes UpdateLayeredWindow use each pixel's own alpha value.
				blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
				blendFunc.BlendFlags = 0;
				// 从2个DC中获取位图信息
				// Update 分层窗口
				Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
			}
			finally
			{
				// Runs only if GetHbitmap succeeded. The caller owns the returned GDI handle, so
				// it is deselected and deleted here.
				if (hBitmap != IntPtr.Zero)
				{
					Win32.SelectObject(memDc, oldBits);
					Win32.DeleteObject(hBitmap);
				}
				Win32.ReleaseDC(IntPtr.Zero, screenDC);
				Win32.DeleteDC(memDc);
			}
		}
		#endregion
		#region 系统托盘

		/// <summary>
		/// Restores to Normal and pins on top any open form whose Name is "Form3" or "Form1", then
		/// hides the tray icon and brings back the taskbar entry. Forms with other names stay
		/// minimized. This form's TopMost stays set until a later press, release or button click on
		/// it clears it.
		/// </summary>
		void notifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			foreach (Form f in Application.OpenForms)
			{
				//非主窗体置顶
				if (f.Name == "Form3")
				{
					f.WindowState = FormWindowState.Normal;
					f.TopMost = true;
				}
				if (f.Name == "Form1")
				{
					f.WindowState = System.Windows.Forms.FormWindowState.Normal;
					f.TopMost = true;     //主窗体置顶
				}

			}
			notifyIcon1.Visible = false;
			ShowIcon = true;
			ShowInTaskbar = true;
		}

		#region 右击菜单
		
		/// <summary>
		/// Same restore steps as a tray double-click, reached from the tray menu.
		/// </summary>
		void MenuItem还原_Click(object sender, EventArgs e)
		{
			foreach (Form f in Application.OpenForms)
			{
				//非主窗体置顶
				if (f.Name == "Form3")
				{
					f.WindowState = FormWindowState.Normal;
					f.TopMost = true;
				}
				if (f.Name == "Form1")
				{
					f.WindowState = System.Windows.Forms.FormWindowState.Normal;
					f.TopMost = true;     //主窗体置顶
				}

			}
			notifyIcon1.Visible = false;
			ShowIcon = true;
			ShowInTaskbar = true;
		}
		
		/// <summary>
		/// Same confirm-and-exit path as the close button, reached from the tray menu.
		/// </summary>
		void MenuItem退出_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("此操作将退出游戏，是否继续？", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
			{
				
				notifyIcon1.Visible = false;
				this.Dispose(true);
				this.Close();
				Application.Exit();
				
			}
			this.TopMost = false;
		}
		#endregion


		#endregion
		#region 图片按钮
		/// <summary>
		/// Each link button opens its fixed address through Process.Start. It then clears TopMost
		/// so whatever window opens can appear above this form.
		/// </summary>
		void Prcgw_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.game-site.example/");
			this.TopMost = false;
			

		}
		
		void Prccz_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://pay.game-site.example/");
			this.TopMost = false;
			return;
		}

		void Prckf_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://vip.game-site.example/customer.aspx");
			this.TopMost = false;
			return;
		}
		
		void Prclt_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.game-site.example/");
			this.TopMost = false;
			return;
		}
		/// <summary>
		/// Hover handlers show the "2" image on enter and the "1" image on leave. The "1" images
		/// must match those the constructor sets, or a button changes look after its first hover.
		/// </summary>
		void Prcgw_MouseEnter(object sender, EventArgs e)
		{
			prcgw.BackgroundImage = Resources.官网2;
		}

		void Prcgw_MouseLeave(object sender, EventArgs e)
		{
			prcgw.BackgroundImage = Resources.官网1;
		}

		void Prccz_MouseEnter(object sender, EventArgs e)
		{
			prccz.BackgroundImage = Resources.充值2;
		}
		void Prccz_MouseLeave(object sender, EventArgs e)
		{
			prccz.BackgroundImage = Resources.充值1;
		}

		void Prckf_MouseEnter(object sender, EventArgs e)
		{
			prckf.BackgroundImage = Resources.客服2;
		}
		void Prckf_MouseLeave(object sender, EventArgs e)
		{
			prckf.BackgroundImage = Resources.客服1;
		}
		
		void Prclt_MouseEnter(object sender, EventArgs e)
		{
			prclt.BackgroundImage = Resources.论坛2;
		}
		void Prclt_MouseLeave(object sender, EventArgs e)
		{
			prclt.BackgroundImage = Resources.论坛1;
		}

		void Prczuixiaohua_MouseEnter(object sender, EventArgs e)
		{
			prczuixiaohua.BackgroundImage = Resources.最小化2;
		}
		void Prczuixiaohua_MouseLeave(object sender, EventArgs e)
		{
			prczuixiaohua.BackgroundImage = Resources.最小化1;
		}
		
		void Prcguanbi_MouseEnter(object sender, EventArgs e)
		{
			prcguanbi.BackgroundImage = Resources.关闭2;
		}

		void Prcguanbi_MouseLeave(object sender, EventArgs e)
		{
			prcguanbi.BackgroundImage = Resources.关闭1;
		}

		#endregion


		#region Form1_Load、Form1_FormClosing

		/// <summary>
		/// The owner must be a Form3; this form opens at the owner's top-left corner.
		/// </summary>
		void Form1_Load(object sender, EventArgs e)
		{
			this.Location = ((Form3)this.Owner).Location;

			this.Focus();
			this.Select();
		}

		void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing this form ends the whole application. Application.Exit closes this form
			// again with ApplicationExitCall, which must not call it once more.
			if (e.CloseReason != CloseReason.ApplicationExitCall)
				Application.Exit();
		}



		#endregion

		#region Win32模型
		/// <summary>
		/// P/Invoke declarations used by SetBits. The nested Point, Size and BLENDFUNCTION structs
		/// match the native POINT, SIZE and BLENDFUNCTION layouts that are passed by ref to
		/// UpdateLayeredWindow.
		/// </summary>
		private class Win32
		{
			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

			[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr GetDC(IntPtr hWnd);

			[DllImport("gdi32.dll", ExactSpelling = true)]
			public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObj);

			[DllImport("user32.dll", ExactSpelling = true)]
			public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern int DeleteDC(IntPtr hDC);

			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern int DeleteObject(IntPtr hObj);

			[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern int UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr ExtCreateRegion(IntPtr lpXform, uint nCount, IntPtr rgnData);

			/// <summary>
			/// ULW_ALPHA makes UpdateLayeredWindow use the blend function; the colour key is not
			/// used, which is why SetBits passes 0 for crKey.
			/// </summary>
			public const int ULW_ALPHA = 2;
			public const byte AC_SRC_OVER = 0;
			public const byte AC_SRC_ALPHA = 1;

			public struct Size
			{
				public int cx;
				public int cy;
				public Size(int x, int y)
				{
					cx = x;
					cy = y;
				}
			}
			public struct Point
			{
				public int x;
				public int y;

				public Point(int x, int y)
				{
					this.x = x;
					this.y = y;
				}
			}
			/// <summary>
			/// Pack = 1 and four byte fields keep the struct at exactly four bytes, in native field
			/// order.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
			public struct BLENDFUNCTION
			{
				public byte BlendOp;
				public byte BlendFlags;
				public byte SourceConstantAlpha;
				public byte AlphaFormat;
			}
		}
		#endregion

	}



}
