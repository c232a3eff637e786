// Stand-in for Evritra.MCP.Core.MessageControl.CMessageControl, the message center's WinForms
// viewer: it draws the current message's title and text.
using System.Drawing;
using System.Windows.Forms;
using Evritra.MCP.Core.Message;

namespace Evritra.MCP.Core.MessageControl
{
    public class CMessageControl : Control
    {
        private CMessage m_CurrentMessage;

        public CMessage CurrentMessage
        {
            set
            {
                m_CurrentMessage = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_CurrentMessage == null)
                return;
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                int titleHeight = TextRenderer.MeasureText(e.Graphics, m_CurrentMessage.Title ?? "", bold, ClientSize, TextFormatFlags.WordBreak).Height;
                TextRenderer.DrawText(e.Graphics, m_CurrentMessage.Title, bold, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
                TextRenderer.DrawText(e.Graphics, m_CurrentMessage.Text, Font, new Rectangle(0, titleHeight + 8, ClientSize.Width, ClientSize.Height - titleHeight - 8), ForeColor, TextFormatFlags.WordBreak);
            }
        }
    }
}
