using Pellarex.EstroAF.Core;
using System.Windows;
#if NetCore
#endif

namespace Pellarex.EstroAF.WPF
{
}
