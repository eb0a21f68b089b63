#!/bin/sh
# Builds the stand-in for the native suite test manager (see SuiteTestManager.c) into
# libSuiteTestManager.so beside this script.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -Wextra -o libSuiteTestManager.so SuiteTestManager.c -lpthread
