#!/bin/sh
# Stand-in for the companion tools started from the program's folder (PowerSwitch.exe,
# ShortcutKeys.exe, ScreenCapture.exe, StartUpManager.exe, DuplicateFinder.exe, ComputeHash.exe).
# The build copies it beside SecureFolder.exe under those names; it only notes its name and
# arguments in $STUB_LOG.
echo "$(basename "$0") $*" >> "${STUB_LOG:-${TMPDIR:-/tmp}/securefolder-stubs.log}"
