#!/usr/bin/env bash
# Lays out the application server's site and serves it with xsp4 (Mono's ASP.NET host) on 127.0.0.1,
# under the virtual paths the clients use, /appserver and /AppServer. It runs until it is killed.
#   projects/OndaWebServer/serve.sh [port]      (port 80 by default; SITE=folder puts the site elsewhere)
# The site (bin/site beside this script by default): Web.config, Global.asax, bin/ with the built assemblies
# and the business library's once projects/Pellarex.Business builds, ServerFiles/, Extensions/, SetupClient/ (the
# client's build output once projects/Onda builds, with eLauncher.xml), and Estro/ with versione.txt.
# Assemblies built on WPF (WpfEstro, WebView2.Wpf) go to Estro/ (SearchEstroDllPath) instead of bin/: Web API
# looks through every type of bin/ for controllers, and under Mono a type naming a WPF type can't load.
# The server's assembly resolver finds them in Estro/ when a report needs them.
# xsp4's own start doesn't load under Debian 12's Mono (see stubs/xsp4/XspStart.cs): XspStart.exe starts it.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-80}
site=${SITE:-$here/bin/site}
build=$here/bin/Debug
business=$here/../Pellarex.Business/bin/Debug
client=$here/../Onda/bin/Debug
start=$here/bin/XspStart.exe
startsrc=$here/../../stubs/xsp4/XspStart.cs
[ -f "$build/OndaWebServer.dll" ] || dotnet build "$here/OndaWebServer.csproj" -nologo -clp:ErrorsOnly
if [ ! -f "$start" ] || [ "$startsrc" -nt "$start" ]; then
  mcs -nologo -out:"$start" -r:/usr/lib/mono/4.5/xsp4.exe -r:Mono.WebServer2 -r:System.Web -r:System.Runtime.Serialization "$startsrc"
fi
mkdir -p "$site/bin" "$site/Estro" "$site/ServerFiles/Log" "$site/Extensions/Bin" "$site/SetupClient"
cp "$here/Web.config" "$here/Global.asax" "$site/"
# SupportService cuts the client's file names by the length of SetupClient and compares full paths: it must be absolute.
sed -i "s#\"SetupClient/\"#\"$site/SetupClient/\"#" "$site/Web.config"
cp "$here/../versione.txt" "$site/Estro/"
cp -r "$build/." "$site/bin/"
if [ -f "$business/Pellarex.Business.dll" ]; then
  cp -r "$business/." "$site/bin/"
fi
for wpf in WpfEstro.dll WpfEstro.pdb Microsoft.Web.WebView2.Wpf.dll; do
  if [ -f "$site/bin/$wpf" ]; then
    mv -f "$site/bin/$wpf" "$site/Estro/"
  fi
done
cp "$here/Configurator.xml" "$site/Estro/"
# The configurator's engines (030, in Configurator.exe) for the items of Configurator.xml: bin/ probes .exe too.
[ -f "$here/../Configurator/bin/Debug/Configurator.exe" ] && cp "$here/../Configurator/bin/Debug/Configurator.exe" "$site/bin/"
# SetupClient: the client as eLauncher installs it, write times kept (the login compares them with its own folder).
# eLauncher.xml names every folder: SupportService lower-cases the path before it looks for subfolders, which finds
# none on a case-sensitive file system. The list itself stays on the server.
if [ -f "$client/Onda.exe" ]; then
  rm -rf "$site/SetupClient"
  cp -a "$client" "$site/SetupClient"
  { echo '<Root><IncludeDirectories>'
    (cd "$site/SetupClient" && find . -mindepth 1 -type d -printf '<Directory RelativePath="%P" />\n')
    echo '</IncludeDirectories><ExcludeFiles><File RelativePath="eLauncher.xml" /></ExcludeFiles></Root>'
  } > "$site/SetupClient/eLauncher.xml"
fi
cd "$site"
export MONO_IOMAP=all
exec mono "$start" 127.0.0.1 "$port" /appserver:.,/AppServer:.
