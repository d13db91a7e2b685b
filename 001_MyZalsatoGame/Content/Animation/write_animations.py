#!/usr/bin/env python3
"""Writes the placeholder avatar animations anim_idle, anim_putt and anim_done as .xnb files into
../xnb/Animation, in the layout CustomAvatarAnimationDataReader reads: the name, the length in
ticks, the keyframe count, then each keyframe's bone index, time in ticks and 4x4 transform. The
content builder cannot make this type, so this script is the animations' source. Bone 49 holds
the putter."""
import math, os, struct

READER = 'CustomAvatarAnimation.CustomAvatarAnimationDataReader, MyZalsatoGame'
TICKS = 10000000
CLUB = 49

def turn(angle):
    """A turn about X by angle radians, as the 16 floats of an XNA matrix."""
    c, s = math.cos(angle), math.sin(angle)
    return (1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1)

def text(value):
    data, size, prefix = value.encode('utf-8'), len(value.encode('utf-8')), b''
    while size >= 0x80:
        prefix += bytes([size & 0x7f | 0x80])
        size >>= 7
    return prefix + bytes([size]) + data

def write(name, seconds, keyframes):
    body = text(name) + struct.pack('<qi', int(seconds * TICKS), len(keyframes))
    for time, angle in keyframes:
        body += struct.pack('<iq16f', CLUB, int(time * TICKS), *turn(angle))
    # One type reader, no shared resources, then the object read by reader 1.
    payload = bytes([1]) + text(READER) + struct.pack('<i', 0) + bytes([0, 1]) + body
    path = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'xnb', 'Animation', name + '.xnb')
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'wb') as out:
        out.write(b'XNBd' + bytes([5, 0]) + struct.pack('<I', 10 + len(payload)) + payload)

write('anim_idle', 2.0, [(0.0, 0.0)])
write('anim_putt', 0.9, [(0.0, 0.0), (0.3, -0.5), (0.45, 0.3), (0.9, 0.0)])
write('anim_done', 1.0, [(0.0, 0.3)])
