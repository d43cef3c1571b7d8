namespace Valnevia.Hawk.Connections.MB03.Enums;
// ***********************************************************************
// Команды для текущей версии протокола: 5
// ***********************************************************************
public enum MB03Command : byte
{
    // ***********************************************************************
    //             Общие команды и события
    // ***********************************************************************
    cmdResetRequest = 0x00,              // Запрос перезагрузки конвертера |же|
    evResetReason = 0x01,                // Причина предыдущей перезагрузки конвертера <EnmResetReason> |же|
    cmdNop = 0x02,                       // Тестовая команда (проверяет целостность связи) |же|
    cmdVersionGet = 0x03,                // Запрос версии встроенного ПО конвертера (последние 4 бит) <TVersion>  #Не документировано
    /// <summary>
    /// Protocol revision is queried at 0x39, away from the early codes. Codes are not contiguous,
    /// so never derive them by arithmetic.
    /// </summary>
    cmdProtocolRevisionGet = 0x39,       // Запрос версии текущей версии протокола (последние 4 бит) <TVersion>
    cmdProductIdGet = 0x3A,              // Запрос продукт ID (MAC address / FW-ID) <TProductID> = { .MacAddress = 0..5, .FwId = 6..9 }

    // ***********************************************************************
    //             Локальная ZigBee сеть
    // ***********************************************************************
    cmdZigBeeNetworkInfoGet = 0x04,                // Запрос информации о ZigBee сети <TZigBeeNetworkInfo>              
    evZigBeeNetworkStateChanged = 0x05,            // Событие изменения статуса ZigBee сети <EnmZigBeeNetworkState>     
    cmdZigBeeNetworkLeave = 0x08,                  // Запрос принудительного удаления устройства из ZigBee сети  |же|    
    cmdZigBeeNetworkStart = 0x09,                  // Запрос принудительной инициализации ZigBee сети <EnmZigBeeChannelId> 
    evZigBeeAssociationAddress = 0x0B,             // Получено событие присоединения к сети ZigBee <TZigBeeAssociationAddress>   
    /// <summary>
    /// Both resolve requests share the TZigBeeAddressResolve layout and differ only in the command
    /// byte.
    /// </summary>
    cmdZigBeeRemoteAppAddressRequest = 0x11,       // Резолв Zigbee адреса по прикладному адресу Coordinator (исходящий, устарело) <TZigBeeAddressResolve> |же|    
    cmdZigBeeAddressRequest = 0x12,                // Резолв Zigbee-адреса по Long-address (исходящий) <TZigBeeAddressResolve>  
   
    // ***********************************************************************
    //             Команды и события передачи данных по ZigBee
    // ***********************************************************************
    cmdZigBeeFrameToRemoteNodeSend = 0x14,         // Команда отправки ZigBee кадра (исходящая) <TZigBeeFrameToRemoteNode> (the answer is cmdZigBeeFrameToRemoteNodeSend)  
    evZigBeeStatusFrameToRemoteNodeSend = 0x15,    // Событие статуса передачи ZigBee кадра (входящее) <TZigBeeFrameToRemoteNodeSendStatus> 
    evZigBeeFrameFromRemoteNode = 0x16,            // Событие получения ZigBee кадра (входящее) <TZigBeeFrameFromRemoteNode>      
    
    // ***********************************************************************
    //             Команды и события ZigBee для Энерго-сканирования
    // ***********************************************************************
    cmdZigBeeEnergyScanStart = 0x19,                // Команда начала Энерго-сканирования <TZigBeeEnergyScanStart>   
    evZigBeeEnergyScanReport = 0x1A,                // Событие результатов Энерго-сканирования <TZigBeeEnergyScanReport>  

    // ***********************************************************************
    //             Команды и события ZigBee Активного сканирования
    // ***********************************************************************
    cmdZigBeeActiveScanStart = 0x1B,                // Команда начала процесса Активного сканирования <TZigBeeActiveScanStart>  
    evZigBeeActiveScanReport = 0x1C,                // Событие получения результатов Активного сканирования <TZigBeeActiveScanReport>   
    /// <summary>
    /// This and the next member share 0x1D. Enum.ToString and parsing cannot tell them apart, and
    /// one switch cannot hold both as case labels. Direction alone decides whether 0x1D is a stop
    /// request or a completion event.
    /// </summary>
    cmdZigBeeScanComplete = 0x1D,                   // Команда останова процесса Энерго или Активного сканирования  |же|  
    evZigBeeScanComplete = 0x1D,                    // Событие для всех видов скнирования <EnmZigBeeScanCompleteStatus>

    // ***********************************************************************
    //             Команды и события сканирования ZigBee сетевых соседей
    // ***********************************************************************   
    cmdZigBeeNeighborGet = 0x1E,                    // Команда на запрос сетевых соседей <TZigBeeNeighborGet> 
    /// <summary>
    /// The converter sends no reply to this command, so waiting for one will only time out. Expect
    /// evZigBeeNetworkCrushed instead.
    /// </summary>
    cmdZigBeeNetworkCrush = 0x1F,                   // Команда эмуляции краха сети (это пропускает ответ на сообщение) |же|
    evZigBeeNetworkCrushed = 0x20,                  // Оповещение о Крахе сети |же|  

    // ***********************************************************************
    //             Команды и события Bluetooth
    // ***********************************************************************
    evBluetoothStackStarted = 0x21,                       // Событие запуска Bluetooth stack |же|
    cmdBluetoothFrameToRemoteNodeSend = 0x23,             // Команда отправки Bluetooth кадра (исходящая) <TBluetoothFrameToRemoteNode>
    evBluetoothStatusFrameToRemoteNodeSend = 0x24,        // Отправка событий статуса Bluetooth кадра (входящая) <TSendFrameToRemoteNodeResult>
    evBluetoothFrameFromRemoteNode = 0x25,                // Событие получения Bluetooth кадра (входящее) <TBluetoothFrameFromRemoteNode>
    cmdBluetoothOtaStart = 0x27,                          // Команда запуска Bluetooth OTA
    /// <summary>
    /// ConnectionHandle must be 0x00 to 0x07, so at most eight Bluetooth links are addressable.
    /// </summary>
    cmdBluetoothConnectionClose = 0x29,                   // Команда закрытия Bluetooth соединения <{ uint8_t ConnectionHandle => 0x00 до 0x07 }>
    evBluetoothStatusConnectionClose = 0x2A,              // Статус закрытия Bluetooth соединения <> 
    evBluetoothConnectionOpenInfo = 0x2D,                 // Информация о новом Bluetooth соединения <TBluetoothConnectionOpenInfo>
    cmdBluetoothScanerStart = 0x30,                       // Команда Запуска Bluetooth сканера |же|  
    cmdBluetoothScanerStop = 0x31,                        // Команда Остановки Bluetooth сканера; |же|
    evBluetoothScanerReport = 0x32,                       // Событие сообщения об обнаружении Bluetooth устройства <TBluetoothScanerReport>
    cmdBluetoothConnectionOpen = 0x33,                    // Команда установки соединения  <TBluetoothConnectionOpen>
    evBluetoothPasskeyConfirmResult = 0x34,               // Событие атентификации в процессе установки соединения <TBtPasskeyConfirmResult>  
    /// <summary>
    /// This is a request from the converter, not an event. It expects the host to answer with a
    /// passkey for the given handle.
    /// </summary>
    reqBluetoothPasskeyRequest = 0x35,                    // Запрос ввода пароля при установлении соединения <TPasskeyRequest> 
    evBluetoothRssiReport = 0x37,                         // Событие получения RSSI от указанного ConnectionHandle online соединения <TBluetoothRssiReport>  

   
    // ***********************************************************************
    //            Общие команды для всех каналов связи
    // ***********************************************************************
    cmdBootloaderStart = 0x38,                            // Запустить бутлоадер, для OTA update прошивки  |же|
}
