#!/usr/bin/env bash
# Lays out the launcher's data folder and the profile server's folder: prepare.sh DATA SERVED BASE_URL
set -eu
stubs=$(cd "$(dirname "$0")/../stubs" && pwd)
mkdir -p "$1/Minecraft" "$2"
cp -r "$stubs/game/Main_Data" "$1/Minecraft/"
cp "$stubs"/server/* "$2/"
sed -i "s#{base}#$3#g" "$2/profiles.json"
for p in "$stubs"/profiles/*/; do
	rm -f "$2/$(basename "$p").zip"
	(cd "$p" && zip -qr "$2/$(basename "$p").zip" .)
done
