using System.Net.Sockets;
using System.Windows.Forms;
using ozConnectionAPI;
using OzCommon;
using ozDrvMadarWS.MadarWSIf;
