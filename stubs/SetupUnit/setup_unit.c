/*
 * STAND-IN for a receiver unit's network setup service, for the SetupUnit tests. It is not the maker's
 * firmware: it is written from the packets that SetupUnitProcessor builds and parses. It listens on
 * UDP 10670 and answers by broadcast to port 10669, so run it only inside a network namespace made for
 * the test (tests/run does): a setup packet addressed to its MAC is acked (op 03) and its settings are
 * taken when the server acks (op 04); a lookup (op 0D) is answered (op 0E) with the settings it holds.
 * Like a unit it answers each packet after a short pause. Each time it takes settings it prints a line
 * "settings type=static|dhcp ip=... mask=... gateway=... dns=...,... port=..." on standard output.
 *
 * usage: setup-unit-standin MAC IP MASK GATEWAY PORT      (MAC as 02-00-00-00-00-01)
 */
#include <arpa/inet.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define UNIT_PORT 10670
#define SERVER_PORT 10669
#define HEADER_LENGTH 48
#define REPLY_PAUSE_US 300000
#define OP_SETUP 0x02
#define OP_ACK 0x03
#define OP_SERVER_ACK 0x04
#define OP_LOOKUP 0x0D
#define OP_LOOKUP_REPLY 0x0E
#define ASSIGN_STATIC 0x03          /* in a setup packet */
#define REPORT_STATIC 0x02          /* in a lookup reply */

typedef struct {
    int isStatic;
    unsigned char ip[4], mask[4], gateway[4], dns[8];
    int port;
    int dnsType;
} Settings;

static unsigned char mac[6];
static Settings current, pending;
static int hasPending;

static int parse_ip(const char *text, unsigned char *out)
{
    return inet_pton(AF_INET, text, out) == 1;
}

static const char *ip_text(const unsigned char *ip, char *buffer)
{
    return inet_ntop(AF_INET, ip, buffer, INET_ADDRSTRLEN);
}

static void print_settings(void)
{
    char ip[INET_ADDRSTRLEN], mask[INET_ADDRSTRLEN], gateway[INET_ADDRSTRLEN], dns1[INET_ADDRSTRLEN], dns2[INET_ADDRSTRLEN];
    printf("settings type=%s ip=%s mask=%s gateway=%s dns=%s,%s port=%d\n", current.isStatic ? "static" : "dhcp",
           ip_text(current.ip, ip), ip_text(current.mask, mask), ip_text(current.gateway, gateway),
           ip_text(current.dns, dns1), ip_text(current.dns + 4, dns2), current.port);
    fflush(stdout);
}

/* the processor's checksum: sum of the bytes (checksum bytes as 0) plus 1 */
static int checksum(const unsigned char *data, int length, int at)
{
    int total = 1;
    for (int i = 0; i < length; i++) {
        if (i != at && i != at + 1) total += data[i];
    }
    return total & 0xFFFF;
}

/* reads the options of a setup packet into pending; 0 when the packet is not well formed */
static int read_setup(const unsigned char *data, int length)
{
    Settings s = current;
    int index = HEADER_LENGTH;
    while (index + 4 <= length) {
        int type = data[index] << 8 | data[index + 1];
        int size = data[index + 2] << 8 | data[index + 3];
        if (type == 0xFFFF) {
            if (checksum(data, length, index + 2) != (data[index + 2] << 8 | data[index + 3])) return 0;
            pending = s;
            return 1;
        }
        const unsigned char *value = data + index + 4;
        if (index + 4 + size > length) return 0;
        switch (type) {
        case 0x00: s.isStatic = value[0] == ASSIGN_STATIC; break;
        case 0x20: memcpy(s.ip, value, 4); break;
        case 0x21: memcpy(s.mask, value, 4); break;
        case 0x22: memcpy(s.gateway, value, 4); break;
        case 0x23: memcpy(s.dns, value, 8); break;
        case 0x25: s.port = value[0] << 8 | value[1]; break;
        case 0xA6: s.dnsType = value[0]; break;
        default: break;
        }
        index += 4 + size;
    }
    return 0;
}

static int option(unsigned char *data, int index, int type, const void *value, int size)
{
    data[index] = type >> 8;
    data[index + 1] = type & 0xFF;
    data[index + 2] = size >> 8;
    data[index + 3] = size & 0xFF;
    memcpy(data + index + 4, value, size);
    return index + 4 + size;
}

/* a reply to the server: header from the request, this unit's MAC, the options, end and checksum */
static int build_reply(unsigned char *data, const unsigned char *request, int op, int withSettings)
{
    memset(data, 0, 512);
    memcpy(data, request, HEADER_LENGTH);
    data[4] = 0;
    data[5] = op;
    memcpy(data + 6, mac, 6);
    int index = HEADER_LENGTH;
    if (withSettings) {
        unsigned char type = current.isStatic ? REPORT_STATIC : 0, port[2] = { current.port >> 8, current.port & 0xFF };
        unsigned char dnsType = current.dnsType;
        index = option(data, index, 0x00, &type, 1);
        index = option(data, index, 0x20, current.ip, 4);
        index = option(data, index, 0x21, current.mask, 4);
        index = option(data, index, 0x22, current.gateway, 4);
        index = option(data, index, 0x23, current.dns, 8);
        index = option(data, index, 0x25, port, 2);
        index = option(data, index, 0xA0, current.ip, 4);
        index = option(data, index, 0xA6, &dnsType, 1);
    }
    data[2] = (index - HEADER_LENGTH) >> 8;
    data[3] = (index - HEADER_LENGTH) & 0xFF;
    data[index] = 0xFF;
    data[index + 1] = 0xFF;
    int sum = checksum(data, index + 4, index + 2);
    data[index + 2] = sum >> 8;
    data[index + 3] = sum & 0xFF;
    return index + 4;
}

int main(int argc, char **argv)
{
    if (argc != 6 || sscanf(argv[1], "%hhx-%hhx-%hhx-%hhx-%hhx-%hhx", &mac[0], &mac[1], &mac[2], &mac[3], &mac[4], &mac[5]) != 6
        || !parse_ip(argv[2], current.ip) || !parse_ip(argv[3], current.mask) || !parse_ip(argv[4], current.gateway)) {
        fprintf(stderr, "usage: %s MAC IP MASK GATEWAY PORT\n", argv[0]);
        return 2;
    }
    current.isStatic = 1;
    current.port = atoi(argv[5]);
    current.dnsType = 0x92;

    int sock = socket(AF_INET, SOCK_DGRAM, 0), on = 1;
    struct sockaddr_in local = { .sin_family = AF_INET, .sin_port = htons(UNIT_PORT), .sin_addr.s_addr = htonl(INADDR_ANY) };
    struct sockaddr_in server = { .sin_family = AF_INET, .sin_port = htons(SERVER_PORT), .sin_addr.s_addr = htonl(INADDR_BROADCAST) };
    setsockopt(sock, SOL_SOCKET, SO_REUSEADDR, &on, sizeof(on));
    setsockopt(sock, SOL_SOCKET, SO_BROADCAST, &on, sizeof(on));
    if (bind(sock, (struct sockaddr *)&local, sizeof(local)) != 0) {
        perror("bind");
        return 1;
    }
    print_settings();

    unsigned char request[2048], reply[512];
    for (;;) {
        int length = recv(sock, request, sizeof(request), 0);
        if (length < HEADER_LENGTH) continue;
        int op = request[4] << 8 | request[5];
        int forMe = memcmp(request + 6, mac, 6) == 0;
        int replyLength = 0;
        if (op == OP_SETUP && forMe && read_setup(request, length)) {
            hasPending = 1;
            replyLength = build_reply(reply, request, OP_ACK, 0);
        } else if (op == OP_SERVER_ACK && forMe && hasPending) {
            current = pending;
            hasPending = 0;
            print_settings();
        } else if (op == OP_LOOKUP) {
            replyLength = build_reply(reply, request, OP_LOOKUP_REPLY, 1);
        }
        if (replyLength > 0) {
            usleep(REPLY_PAUSE_US);
            sendto(sock, reply, replyLength, 0, (struct sockaddr *)&server, sizeof(server));
        }
    }
}
