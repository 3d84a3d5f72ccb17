using System.Windows.Forms;
using System.Net.Sockets;
using System.Management;

namespace eInventory
{
    public partial class MainForm : System.Windows.Forms.Form
    {
    }
}
