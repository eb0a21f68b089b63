#!/bin/sh
# Example script test of examples/Example.xtt: the input parameter comes as the argument, and a
# line ".NAME.VALUE" sets output parameter NAME.
echo "Hello from the example script: $1"
echo ".Length.${#1}"
