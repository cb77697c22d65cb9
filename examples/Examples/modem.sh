#!/bin/sh
# Modem simulator for "Examples.exe serial": answers every command line with OK.
while read -r line; do
	printf 'OK\r\n'
done
