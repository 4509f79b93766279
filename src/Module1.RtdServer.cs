internal unsafe partial class Module1
{
    /// <summary>
    /// Forwards with connection handle 0.
    /// </summary>
    internal static unsafe void diw(RtdServer* c, uint topicHandle, SfVariant* value) {
        diw(c, (ushort)0, topicHandle, value);
    }

    internal static unsafe uint dix(RtdServer* c) {
        return (uint)(*(int*)((nint)c + 256));
    }

    /// <summary>
    /// Walks the topic list at 268 from dhh onward. The next topic is found with the handle read
    /// from the current record after djb has run, so djb must leave that record readable.
    /// </summary>
    internal static unsafe void djc(RtdServer* c) {
        RtdTopicRecord* topic;

        RtdTopicRecordList* topics = (RtdTopicRecordList*)((nint)c + 268);
        topic = dhh(topics);
        if (topic != null) {
            do {
                djb(c, topic);
                topic = dhi(topics, (uint)(*(int*)topic));
            } while (topic != null);
        }
    }

    /// <summary>
    /// Every topic whose publisher ushort at 68 equals oldPub is moved to newPub. Then, for each
    /// such topic, the connection for newPub is looked up again in the set at 52, and dbe is given
    /// the handle and the string at 4. If no connection exists, the record still changes but
    /// nothing is sent.
    /// </summary>
    internal static unsafe void djd(RtdServer* c, ushort oldPub, ushort newPub) {
        RtdTopicRecord* topic = dhh((RtdTopicRecordList*)((nint)c + 268));
        if (topic != null) {
            do {
                if (*(ushort*)((nint)topic + 68) == oldPub) {
                    *(ushort*)((nint)topic + 68) = newPub;

                    RtdServerConnection* connection;

                    uint topicHandle = (uint)(*(int*)topic);
                    connection = dcg((RtdServerConnectionSet*)((nint)c + 52), newPub);
                    if (connection != null) {
                        dbe((RtdConnectionBaseSender*)connection, topicHandle, (std.gv*)((nint)topic + 4));
                    }
                }

                topic = dhi((RtdTopicRecordList*)((nint)c + 268), (uint)(*(int*)topic));
            } while (topic != null);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool djh(RtdServer* c, ushort connHandle, uint subsHandle) {
        RtdTopicRecord* topic;

        uint topicHandle;

        RtdClientRecord* client = dfb((RtdClientRecordList*)((nint)c + 244), connHandle);
        int hasClient;
        if (client == null) {
            hasClient = 0;
        }
        else {
            hasClient = 1;
        }

        if ((byte)(hasClient) == 0) {
            return false;
        }

        topicHandle = dep((RtdClientRecord.RtdSubsToTopicHandleMap*)((nint)client + 56), subsHandle);
        int hasTopicHandle;
        if (topicHandle == 0) {
            hasTopicHandle = 0;
        }
        else {
            hasTopicHandle = 1;
        }

        if ((byte)(hasTopicHandle) == 0) {
            return false;
        }

        if (!deo((RtdClientRecord.RtdSubsToTopicHandleMap*)((nint)client + 56), subsHandle)) {
            return false;
        }

        topic = dhe((RtdTopicRecordList*)((nint)c + 268), topicHandle);
        int hasTopic;
        if (topic == null) {
            hasTopic = 0;
        }
        else {
            hasTopic = 1;
        }

        if ((byte)(hasTopic) == 0) {
            return false;
        }

        if (!dfq((RtdSubscriptionRecordSet*)((nint)topic + 72), connHandle, subsHandle)) {
            return false;
        }

        // Runs only when the int at topic+76 is zero after the removal.
        if ((byte)(*(int*)((nint)topic + 76) == 0 ? 1 : 0) != 0) {
            RtdServerConnection* publisher;

            ushort publisherHandle = *(ushort*)((nint)topic + 68);
            bool topicFlag;

            // A publisher handle of 0 means no publisher, so dbh is skipped.
            if (publisherHandle != 0) {
                ushort publisherConn = publisherHandle;

                publisher = dcg((RtdServerConnectionSet*)((nint)c + 52), publisherConn);
                if (publisher != null) {
                    dbh((RtdConnectionBaseSender*)publisher, topicHandle);
                }
            }

            // The flag byte at 40 is read before dhg is called, so dkm gets its value from before
            // that call.
            topicFlag = *(byte*)((nint)topic + 40) != 0;
            dhg((RtdTopicRecordList*)((nint)c + 268), topicHandle, true);
            dkm(c, topicHandle, topicFlag);
        }

        return true;
    }

    /// <summary>
    /// Does nothing with the message.
    /// </summary>
    internal static unsafe void djn(RtdServer* c, SRtdMsgHeartbeatRp* msg) {
    }

    internal static unsafe void dju(RtdServer* c, SRtdMsgUnsubscribeRq* msg) {
        // The connection handle is the ushort at 0 and the subscription handle is the uint at 8;
        // djh's result is dropped.
        djh(c, *(ushort*)msg, *(uint*)((nint)msg + 8));
    }

    internal static unsafe void djv(RtdServer* c, SRtdMsgUnsubscribeAllRq* msg) {
        dji(c, *(ushort*)msg);
    }

    internal static unsafe void djy(RtdServer* c, SRtdMsgPublishValue* msg) {
        RtdClientRecord* client;

        ushort connHandle = *(ushort*)msg;
        client = dfb((RtdClientRecordList*)((nint)c + 244), connHandle);
        if (client != null) {
            // Copies from msg+12 into the variant at client+64; a message from an unknown
            // connection is ignored.
            dti((kv*)((nint)msg + 12), (SfVariant*)((nint)client + 64));
        }
    }

    internal static unsafe void dkf(RtdServer* c, SRtdMsgConnectedNtf* msg) {
    }

    /// <summary>
    /// Sends one record per known client over the single connection connHandle and counts only the
    /// sends dbx reports as done. With three clients and two successful sends, the result is 2. The
    /// connection is looked up again for each client, so a missing connection gives 0.
    /// </summary>
    internal static unsafe uint dki(RtdServer* c, ushort connHandle) {
        RtdClientRecord* client;
        uint sentCount = 0;

        client = dff((RtdClientRecordList*)((nint)c + 244));
        if (client != null) {
            RtdServerConnection* connection;

            byte sent;
            ushort clientHandle;
            bool firstFlag, secondFlag;

            RtdServer* connections = (RtdServer*)((nint)c + 52);
            do {
                secondFlag = *(byte*)((nint)client + 53) != 0;
                firstFlag = *(byte*)((nint)client + 52) != 0;
                clientHandle = *(ushort*)client;

                connection = dcg((RtdServerConnectionSet*)connections, connHandle);
                if (connection != null) {
                    sent = (byte)(dbx((RtdConnectionBaseSender*)connection, clientHandle, (std.gv*)((nint)client + 28), (std.gv*)((nint)client + 4), firstFlag, secondFlag) ? 1 : 0);
                    if (sent != 0) {
                        sentCount = sentCount + 1;
                    }
                }

                client = dfg((RtdClientRecordList*)((nint)c + 244), client);
            } while (client != null);
        }

        return sentCount;
    }

    /// <summary>
    /// Same pattern over topics, sending each topic's handle with the variant at topic+80.
    /// </summary>
    internal static unsafe uint dkk(RtdServer* c, ushort connHandle) {
        RtdTopicRecord* topic;
        uint sentCount = 0;

        topic = dhh((RtdTopicRecordList*)((nint)c + 268));
        if (topic != null) {
            RtdServerConnection* connection;

            byte sent;

            uint topicHandle;

            RtdServer* connections = (RtdServer*)((nint)c + 52);
            do {
                topicHandle = (uint)(*(int*)topic);

                connection = dcg((RtdServerConnectionSet*)connections, connHandle);
                if (connection != null) {
                    sent = (byte)(dbw((RtdConnectionBaseSender*)connection, topicHandle, (SfVariant*)((nint)topic + 80)) ? 1 : 0);
                    if (sent != 0) {
                        sentCount = sentCount + 1;
                    }
                }

                topic = dhi((RtdTopicRecordList*)((nint)c + 268), (uint)(*(int*)topic));
            } while (topic != null);
        }

        return sentCount;
    }

    internal static unsafe void dko(RtdServer* c, ushort connHandle) {
        RtdClientRecord* client = dfb((RtdClientRecordList*)((nint)c + 244), connHandle);
        if (client != null) {
            dko(c, client);
        }
    }

    internal static unsafe void dkr(RtdServer* c) {
        // Creates the list at 328 if needed, then touches its members at 0 and 80, as dig does. It
        // skips them if the field is still zero.
        if (*(int*)((nint)c + 328) == 0) {
            dks(c);
        }

        RtdBusTopic.CList* list;
        uint address = (uint)(*(int*)((nint)c + 328));
        if (address != 0) {
            list = (RtdBusTopic.CList*)address;

            dhv((RtdBusTopic.CBase*)list);
            dhv((RtdBusTopic.CBase*)((nint)list + 80));
        }
    }

    internal static unsafe void dks(RtdServer* c) {
        if (*(int*)((nint)c + 328) == 0) {
            RtdBusTopic.CList* memory = (RtdBusTopic.CList*)@new(360);
            bool constructed = false;

            RtdBusTopic.CList* list;
            try {
                if (memory != null) {
                    list = dif(memory, c);
                }
                else {
                    list = null;
                }

                constructed = true;
            }
            finally {
                if (!constructed) {
                    delete(memory, 360);
                }
            }

            *(int*)((nint)c + 328) = (int)list;
        }
    }

    /// <summary>
    /// The field is cleared before dld runs and the memory is freed, so the server never holds a
    /// pointer to a freed list. dld followed by a 360-byte delete matches what dkz does.
    /// </summary>
    internal static unsafe void dkt(RtdServer* c) {
        RtdBusTopic.CList* list;
        uint address = (uint)(*(int*)((nint)c + 328));
        if (address != 0) {
            list = (RtdBusTopic.CList*)address;
            *(int*)((nint)c + 328) = 0;

            if (list != null) {
                dld(list);
                delete(list, 360);
            }
        }
    }
}
